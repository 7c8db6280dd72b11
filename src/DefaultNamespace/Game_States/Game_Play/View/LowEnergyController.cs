using System.Collections.Generic;
using UnityEngine;

namespace DefaultNamespace.Game_States.Game_Play.View
{
    /// <summary>
    /// Знак низкого заряда над роботом (префаб "LowEnergyController", дочерний объект адаптера).
    /// Виден, пока заряд робота id не больше четверти максимума (без максимума - пока он не 0).
    /// </summary>
    public class LowEnergyController : MonoBehaviour
    {
        public GameObject indicator;

        private string id;

        public void Initialize(string id, IBuffer buffer)
        {
            this.id = id;
            indicator.SetActive(false);
            buffer.Subscribe(keyEvents.on_GamePlay_View_SetValueParamsEnergy, new MethodContainer(on_SetEnergy));
        }

        private void on_SetEnergy(object value)
        {
            var parameters = value as Dictionary<string, object>;
            // Адаптер с уровнем уже уничтожен, а шина ещё держит подписку.
            if (this == null || (string)parameters["id"] != id)
                return;

            int charge = int.Parse(parameters["value"].ToString());
            object max;
            int lowCharge = parameters.TryGetValue("max", out max) ? int.Parse(max.ToString()) / 4 : 0;
            indicator.SetActive(charge <= lowCharge);
        }
    }
}
