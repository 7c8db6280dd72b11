/*
 * Two sensor kinds read values from a TPlayer's Properties: one copies a named attribute, the
 * other the Direction property, which it also pushes to the view through the game play state's
 * static buffer. Each keeps one result dictionary that is cleared and refilled on every Update,
 * and ShowResult hands out that same instance, so its contents change with later updates.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GalbeVia
{
    /// <summary>
    /// Датчик робота: Update снимает показания для объекта с ключом Temp, ShowResult отдаёт их
    /// условиям программы (ключ - слово после имени датчика).
    /// </summary>
    public interface Sensor
    {
        void Update(ref Dictionary<string, TGameObject> ArrayObject, ref TMap Map, string Temp = "");

        Dictionary<string, string> ShowResult();
    }

    public class SAtribute : Sensor
    {
        private readonly string nameAtribute;

        private readonly Dictionary<string, string> Result;

        public SAtribute(string nameAtribute)
        {
            this.nameAtribute = nameAtribute;
            this.Result = new Dictionary<string, string>();
        }

        /// <summary>
        /// Temp must key a TPlayer. The result key is the lower-cased name, with hp and charge
        /// replaced by Russian labels, while the lookup uses the name as given: nameAtribute 'HP'
        /// stores properties['HP'] under 'Здоровье'.
        /// </summary>
        public void Update(ref Dictionary<string, TGameObject> ArrayObject, ref TMap Map, string Temp = "")
        {
            TPlayer item = ArrayObject[Temp] as TPlayer;
            Dictionary<string, string> properties = item.Properties;
            this.Result.Clear();
            string str = this.nameAtribute.ToLower();
            if (str == "hp")
            {
                str = "Здоровье";
            }
            if (str == "charge")
            {
                str = "Заряд";
            }
            this.Result.Add(str, properties[this.nameAtribute]);
        }

        public Dictionary<string, string> ShowResult()
        {
            return this.Result;
        }
    }

    public class SCompas : Sensor
    {
        private readonly Dictionary<string, string> Result;

        public SCompas()
        {
            this.Result = new Dictionary<string, string>();
        }

        /// <summary>
        /// Sends the object index and the live Result dictionary to the view, which needs
        /// GamePlayState.Initial to have set bufferState.
        /// </summary>
        public void Update(ref Dictionary<string, TGameObject> ArrayObject, ref TMap Map, string Temp = "")
        {
            TPlayer item = ArrayObject[Temp] as TPlayer;
            Dictionary<string, string> properties = item.Properties;
            this.Result.Clear();
            this.Result.Add("Direction", properties["Direction"]);

            Dictionary<string, object> strs = new Dictionary<string, object>
            {
                { "id", item.IndexObject },
                { "value", this.Result }
            };
            GamePlayState.bufferState.Notify(keyEvents.on_GamePlay_View_SetValueCompas, strs);
        }

        public Dictionary<string, string> ShowResult()
        {
            return this.Result;
        }
    }
}
