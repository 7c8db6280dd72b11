/*
 * Lazily created singleton exposing the BuildSettings asset loaded from Resources under the name
 * BuildSetting.
 */
using UnityEngine;

namespace DefaultNamespace
{
    /// <summary>
    /// Настройки сборки: ассет BuildSetting из Resources.
    /// </summary>
    public class SpecialBuildSettings
    {
        private static SpecialBuildSettings instance;

        public BuildSettings BuildSettings { get; private set; }

        public static SpecialBuildSettings Instance
        {
            get
            {
                if (instance == null)
                    instance = new SpecialBuildSettings { BuildSettings = Resources.Load<BuildSettings>("BuildSetting") };
                return instance;
            }
        }
    }
}
