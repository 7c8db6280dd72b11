/*
 * Shows one robot's build state inside the large inventory view. It reads the robot's required
 * parts from the inventory singleton, collects the ones the player holds, tints the avatar and
 * writes either a status or a missing-parts text. It then asks UIInventory to clear and redraw the
 * grid with the held parts. Initialize must run before Refresh, because Refresh uses the
 * condition, avatar, grid, text and UI reference stored there.
 */
using System.Collections.Generic;
using GalbeVia.Net.Model;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game_States.Selection_Competition.Inventory
{
    internal class InventoryRobotController : MonoBehaviour
    {

        #region Вспомогательные поля
        //Название робота
        private string _name;
        //Аватар строителя
        private GameObject _avatar;
        //Cетка для сборки
        private GameObject _grid;
        //Объект с бэк-инфой
        private GalbeVia.Net.Model.Inventory _inventory;

        private RobotCondition _robotCondition;
        //Ссылка на UI
        private UIInventory _ui;
        //Список запчастей
        private Text _partsText;
        #endregion
        #region Методы для внешних классов

        public void Initialize(string name, GameObject avatar,
            GameObject grid, GalbeVia.Net.Model.Inventory inventory, 
            Text partsText, UIInventory ui)
        {
            _name = name;
            _avatar = avatar;
            _grid = grid;
            _inventory = inventory;
            // The condition is looked up once here by robot name. Later refreshes re-fetch the
            // inventory but keep using this cached condition.
            _robotCondition = inventory.RobotConditions[_name];
            _ui = ui;
            _partsText = partsText;

        }

        /// <summary>
        /// обновить отображение
        /// </summary>
        public void Refresh()
        {
            CheckInventory();
        }
        #endregion

        #region Вспомогательные методы

        /// <summary>
        /// проверка инвентаря
        /// </summary>
        private void CheckInventory()
        {
            // The inventory is re-read from the singleton on every refresh, so parts gained after
            // Initialize are counted.
            _inventory = GalbeVia.Net.Model.Inventory.GetInstance();
            _ui.ClearGrid(_grid);
            //пройти для описания ошибки
           var itemsList = new List<Item>();
            // Items are gathered in recipe order and only for ids the inventory holds. This list
            // drives both the completeness check and the grid drawing.
            foreach (var id in _robotCondition.Parts)
            {
                if (_inventory.Contains(id))
                {
                    itemsList.Add(Assets.Scripts.Network.GalbeVia.Net.Model.ItemDatabase.Instance.GetItem(id));
                }
            }
            // Exactly five held parts count as complete. Holding, say, three of them leaves the
            // avatar gray and lists the missing ones.
            if (itemsList.Count == 5)
            {
                _avatar.GetComponent<Image>().color = Color.white;
                _partsText.text = "Все запчасти собраны!";
            }
            else
            {
                _avatar.GetComponent<Image>().color = Color.gray;
                _partsText.text = "Отстутствуют детали:" + GetErrorString(itemsList);
            }
            _ui.DrawParts(_grid, itemsList);
        }

        /// <summary>
        /// вывод ошибки
        /// </summary>
        private string GetErrorString(List<Item> items)
        {
            var db = Assets.Scripts.Network.GalbeVia.Net.Model.ItemDatabase.Instance;
            string str = string.Empty;
            // Lists every recipe id with no matching ItemId among the held items, each on its own
            // line in bold. For parts A, B, C, D, E with A and C held, the text names B, D and E.
            foreach (var id in _robotCondition.Parts)
            {
                if (items.Exists(a => a.ItemId == id))
                {
                    continue;
                }
                str += "\n <b>" + db.GetItem(id).Name + "</b>";
            }
            return str;
        }
       
        #endregion
    }
}
