/*
 * Places a crystal pile in the constructor scene and keeps its visible crystal count, its editable
 * Capacity field and its saved form in step. The static Initial builds an empty root object and
 * loads the Crystalls prefab under it. It collects the prefab's children as the individual crystal
 * models and sets up a one-entry property list. When a saved TResource is passed, Initial(model)
 * then replaces the name, count, position and list. Edits to the Capacity field come back through
 * CountResourceEvent_OnChange, which re-parses the text and toggles the children; GetObject writes
 * the state back to a TResource, and GetCloneObject feeds that through Initial to build a copy.
 */
using System.Collections.Generic;
using UnityEngine;
using GalbeVia;

namespace Constructor
{
    public class Crystals : ConstructObject
    {
        /// <summary>
        /// Child crystal models of the prefab, filled in the prefab's child order by the static
        /// Initial; slots beyond the prefab's child count stay null and SetCountCrystals skips
        /// them.
        /// </summary>
        private GameObject[] childs;

        /// <summary>
        /// Количество кристалов
        /// </summary>
        public int countCrystals = 1;

        public static Crystals Initial(GameObject parent, Vector3 StartPosition, TResource model = null)
        {
            // Empty root that becomes mainObject; the prefab hangs beneath it shifted half a unit
            // down, so the root and the visible model are offset from each other.
            GameObject newObject = new GameObject();

            Quaternion pp = Quaternion.Euler(0, 0, 0);
            var prefab = Instantiate(Resources.Load("Crystalls"), StartPosition, pp) as GameObject;
            prefab.transform.SetParent(newObject.transform);
            prefab.transform.localPosition = new Vector3(0, -0.5f, 0);
            Crystals script = prefab.AddComponent<Crystals>();
            script.mainObject = newObject;
            script.offsetX = 0;
            script.offsetY = 0;
            script.offsetZ = 0.1f;
            script.typeObject = MainControllerConstructor.TypeObject.crystals;
            script.SetPosition(StartPosition);

            script.nameObject = script.GetNewName("crystals");

            #region Поиск  и подгон переносимых объектов

            // Four slots: each child found is hidden here, and SetCountCrystals then shows the
            // first ones again.
            script.childs = new GameObject[4];
            var i = 0;
            foreach (Transform item in prefab.transform)
            {
                script.childs[i] = item.gameObject;
                script.childs[i].SetActive(false);
                i++;
            }
            script.SetCountCrystals(1);
            #endregion
            script.InitialDictionary();
            if (model != null)
            {
                script.Initial(model);
            }

            return script;
        }

        public override void DestroyConstructObject()
        {
            base.DestroyConstructObject();
        }

        /// <summary>
        /// Показать заданное количество кристаллов
        /// </summary>
        /// <param name="countCrystals">Количество кристаллов</param>
        public void SetCountCrystals(int countCrystals)
        {
            this.countCrystals = countCrystals;
            // Child i is shown when i < countCrystals: with 3, children 0 to 2 show and child 3
            // hides; 0 or a negative count hides all, and any count above the slot count shows
            // all.
            for (int i = 0; i < childs.Length; i++)
            {
                if (childs[i] != null)
                    childs[i].SetActive(i < countCrystals);
            }
        }

        /// <summary>
        /// Получить объект типа TGameObject
        /// </summary>
        public override TGameObject GetObject()
        {
            TResource resource = new TResource();
            resource.Name = nameObject;
            // Saved as whole cells: the live position carries a +0.5 offset that Initial(model)
            // adds back, e.g. x 3.5 saves as 3 and reloads as 3.5.
            resource.StartPosition = new Position((int)(position.x - 0.5f), (int)(position.y - 0.5f), (int)(position.z - 0.5f));
            // Capacity comes from countCrystals, the last value applied, not straight from the
            // input field text.
            resource.StartProperties = new Dictionary<string, string>() { { "Name", resource.Name }, { "Capacity", countCrystals.ToString() } };
            return resource;
        }

        /// <summary>
        /// Инициализация объекта по начальным данным
        /// </summary>
        /// <param name="model">Начальные данные</param>
        public void Initial(TResource model)
        {
            typeObject = MainControllerConstructor.TypeObject.crystals;


            nameObject = model.Name;
            // Capacity must be present and an integer string; int.Parse throws otherwise.
            countCrystals = int.Parse(model.StartProperties["Capacity"]);
            SetPosition(new Vector3(model.StartPosition.x + 0.5f, model.StartPosition.y + 0.5f, model.StartPosition.z + 0.5f));

            array = new List<ElementDictionary>
            {
                new ElementDictionary() { key = "Capacity", typeElement = MainControllerConstructor.TypeElement.InputField, Value = countCrystals.ToString().ToString(), keyCode = KeyCode.Alpha1 }
            };
            array[0].OnChange += CountResourceEvent_OnChange;


            // Firing the handler once makes the visible children match the loaded count before any
            // edit.
            CountResourceEvent_OnChange(countCrystals.ToString());
        }

        // Выполнить при изменении первого входного параметра
        private void CountResourceEvent_OnChange(object value)
        {
            // The field hands over its text; int.Parse throws on non-numeric text, which IsFull
            // reports instead through TryParse.
            var I_value = (value as string);
            SetCountCrystals(int.Parse(I_value));
        }

        public void InitialDictionary()
        {
            // Resets to a single visible crystal; the old list and its handler subscription are
            // replaced by a fresh one.
            countCrystals = 1;
            array = new List<ElementDictionary>
            {
                new ElementDictionary() { key = "Capacity", typeElement = MainControllerConstructor.TypeElement.InputField, Value = countCrystals.ToString().ToString(), keyCode = KeyCode.Alpha1 }
            };
            array[0].OnChange += CountResourceEvent_OnChange;


            CountResourceEvent_OnChange(countCrystals.ToString());
        }

        /// <summary>
        /// Проверка корректности данных
        /// </summary>
        /// <returns>
        /// true - корректно
        /// </returns>
        public override bool IsFull()
        {
            bool result = true;
            List<string> errorList = new List<string>();
            // Runs once; the loop only gives break a way to stop at the first error.
            for (var i = 0; i < 1; i++)
            {

                if (int.TryParse(GetElement("Capacity").Value, out int int_value) == false)
                {
                    result = false;
                    errorList.Add(nameObject + ": Capacity не коректно");
                    break;
                }
            }

            if (result == false)
                foreach (var item in errorList)
                {
                    MainControllerConstructor.AddErrorText(item);
                }

            return result;

        }

        public override ConstructObject GetCloneObject(GameObject parent)
        {
            ConstructObject resultObject;
            TResource model = GetObject() as TResource;
            // The suffix keeps the copy's name apart from the source's; the copy is built at the
            // same position.
            model.Name += "Clone";
            resultObject = Crystals.Initial(parent, GetPosition, model);
            return resultObject;
        }
    }
}
