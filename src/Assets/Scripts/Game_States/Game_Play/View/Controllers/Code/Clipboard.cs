/*
 * Reads and writes the system clipboard through Unity's GUIUtility.systemCopyBuffer as a static
 * text property.
 */
using UnityEngine;

namespace Assets.Scripts.Game_States.Game_Play.View.Controllers.Code
{
    public class Clipboard
    {
        public static string Buffer
        {
            get
            {
                return GUIUtility.systemCopyBuffer;
            }

            set
            {
                GUIUtility.systemCopyBuffer = value;
            }
        }
    }
}
