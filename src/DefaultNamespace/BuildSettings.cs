/*
 * Unity asset type holding build flags and four version numbers; the attribute adds a menu item
 * that creates one named BuildSetting.
 */
using UnityEngine;

namespace DefaultNamespace
{
    [CreateAssetMenu(menuName = "BuildSetting/Create", fileName = "BuildSetting")] 
    public class BuildSettings : ScriptableObject
    {
        public bool AllowGroups;
        public bool AllowConstructor;
        public bool PrintVer;
        public int GeneralNumber;
        public int MajorNumber;
        public int MinorNumber;
        public int BuildNumber;
    }
}
