/*
 * Builds and drives the full inventory screen. Initial stores the UI builder and message buffer
 * and draws the layout once: a gray panel split into four quadrants, one per robot, above a bottom
 * Back button. Each quadrant gets a title, avatar, part grid, status text and an
 * InventoryRobotController, which calls back into ClearGrid and DrawParts on each refresh. Show
 * activates the object and refreshes the four controllers. Clear, which is also wired to Back,
 * only deactivates it, so the drawn objects persist between openings.
 */
using System.Collections.Generic;
using GalbeVia.Net.Model;
using UnityEngine;
using UnityEngine.UI;
using Item = GalbeVia.Net.Model.Item;

namespace Assets.Scripts.Game_States.Selection_Competition.Inventory
{
    /// <summary>
    /// класс для отображения инвенторя
    /// </summary>
    public class UIInventory : MonoBehaviour, IView
    {
        #region Вспомогательные поля

        //ссылка на строитель UI
        private UIBuilder _uiBuilder;

        //ссылка на буфер для оповещений
        private IBuffer _buffer;
        //ссылка на расчетный объект инвентаря
        private GalbeVia.Net.Model.Inventory _inventory;
        //List всех котроллеров
        private List<InventoryRobotController> _controllers;
        #endregion

        #region Методы для доступа снаружи - IView

        /// <summary>
        /// доступ к конструктору
        /// </summary>
        /// <param name="UIBuilder">строитель UI</param>
        /// <param name="buffer">буфер сообщений</param>
        public void Initial(ref UIBuilder UIBuilder, ref IBuffer buffer)
        {
            _uiBuilder = UIBuilder;
            _buffer = buffer;
            // Drawing happens only here. Later openings reuse the built objects through Show.
            Draw();
        }
        /// <summary>
        /// отображение
        /// </summary>
        public void Show()
        {
            gameObject.SetActive(true);
            // Refreshing after activation picks up parts gained while the screen was hidden.
            Refresh();
        }

        /// <summary>
        /// очистка
        /// </summary>
        public void Clear()
        {
            // Hides without destroying, so Show can reuse the panels and controllers.
            gameObject.SetActive(false);
        }
        #endregion
        #region Отображение

        /// <summary>
        /// первоначальная отрисовка UI
        /// </summary>
        private void Draw()
        {
            _controllers = new List<InventoryRobotController>(4);

            // The outer panel leaves the bottom 12 percent for the Back button. The four robot
            // panels split it in halves both ways: picker top-left, energy top-right, defender
            // bottom-left, warrior bottom-right.
            var panel = _uiBuilder.DrawImage(0.0f, 0.12f, 1.0f, 1.0f, null, gameObject,
                Color.gray, false, "Inventory_Panel_Outter", false, false);
                var pickerPanel =  _uiBuilder.DrawImage(0.0f, 0.5f, 0.5f, 1.0f, UIBuilder.getSpriteByName("Frame_buttons"),
                    panel, Color.black, false, "Inventory_Picker_Panel", true, false);
                var energyPanel =  _uiBuilder.DrawImage(0.5f, 0.5f, 1.0f, 1.0f, UIBuilder.getSpriteByName("Frame_buttons"),
                    panel, Color.black, false, "Inventory_Energy_Panel", true, false);
                var defenderPanel =   _uiBuilder.DrawImage(0.0f, 0.0f, 0.5f, 0.5f, UIBuilder.getSpriteByName("Frame_buttons"),
                    panel, Color.black, false, "Inventory_Defender_Panel", true, false);
                var warriorPanel =   _uiBuilder.DrawImage(0.5f, 0.0f, 1.0f, 0.5f, UIBuilder.getSpriteByName("Frame_buttons"),
                    panel, Color.black, false, "Inventory_Warrior_Panel", true, false);

            // Refresh walks the controllers in this insertion order.
            _controllers.Add(DrawElements(pickerPanel, "Picker", "Собиратель"));
            _controllers.Add(DrawElements(energyPanel, "Energy", "Энергобот"));
            _controllers.Add(DrawElements(defenderPanel, "Defender", "Защитник"));
            _controllers.Add(DrawElements(warriorPanel, "Warrior", "Воин"));
            

            var buttonFrame = _uiBuilder.DrawImage(0.3412113f, 0.0f, 0.6560149f, 0.1182762f , 
                UIBuilder.getSpriteByName("Knopka_nizhnyaya_ramka"),gameObject, Color.white,
                false, "Inventory_CloseButton_Frame", true, false);
            var closeButton  = _uiBuilder.DrawButton(0.3434232f, 0.0f, 0.6538029f, 0.115f, 
                UIBuilder.getSpriteByName("Knopka_nizhnyaya_zalivka"), UIBuilder.orange,
                Color.grey, "Назад", gameObject,FontStyle.Normal, "Inventory_CloseButton_Button",38,
                TextAnchor.MiddleCenter, Color.black);
            // Back only hides the screen through Clear.
            closeButton.GetComponent<Button>().onClick.AddListener(Clear);
        }
        /// <summary>
        /// отрисовка одного отображения
        /// </summary>
        /// <param name="panel">объект, на котором будет отрисована отдельная панель деталей</param>
        /// <param name="name">назание дя файла с аватаром робота</param>
        /// <param name="title_name">название для заголовка панели</param>
        /// <returns>объект</returns>
        private InventoryRobotController DrawElements(GameObject panel, string name, string title_name)
        {
            var title = _uiBuilder.DrawText(0.0f, 0.8f, 0.98f, 1.0f,
                title_name, panel, "Untagged", Color.black, FontStyle.Normal, panel.name +"_Title",
                20, TextAnchor.MiddleCenter, false);
            // The robot name serves both as the avatar sprite name and as the key into the
            // inventory's robot conditions inside the controller.
            var avatar = _uiBuilder.DrawImage(0.02f, 0.02f, 0.5f, 0.8f, UIBuilder.getSpriteByName(name),
                panel, Color.white, true, panel.name + "_Image");

            // The part grid sits right of the avatar above the status text, which fills the lower
            // right area.
            var partsPanel = _uiBuilder.DrawPanel(0.52f, 0.3f, 0.98f, 0.78f, panel, panel.name + "_Parts_Panel");
            var parts = _uiBuilder.DrawText(0.52f, 0.02f, 0.98f, 0.5f,
            string.Empty, panel, "Untagged", new Color(0.89f, 0.89f, 0.89f), 
                FontStyle.Normal, panel.name + "_Parts_Text", 21, TextAnchor.UpperLeft, false);

            var lg = partsPanel.AddComponent<GridLayoutGroup>();
            // Cells are 45 percent of the grid's pixel height with 3 percent gaps, so two rows
            // fill 93 percent. A 200-pixel grid gets 90-pixel cells and 6-pixel gaps.
            var size = RectTransformUtility.PixelAdjustRect(lg.GetComponent<RectTransform>(), _uiBuilder.canvas).size;
            lg.cellSize = new Vector2(size.y * 0.45f, size.y * 0.45f);
            lg.spacing = new Vector2(size.y * 0.03f, size.y * 0.03f);

            // The controller lives on the quadrant panel and receives this view so it can clear
            // and redraw its own grid. The first Refresh fills it immediately.
            var controller = panel.AddComponent<InventoryRobotController>();
            
            controller.Initialize(name, avatar, partsPanel, GetInventory(),parts.GetComponent<Text>(), this);
            controller.Refresh();

            return controller;
        }

        /// <summary>
        /// очистка сетки от предыдущих деталей
        /// </summary>
        /// <param name="grid">объект с сеткой</param>
        public void ClearGrid(GameObject grid)
        {
            // Destroy runs after the current update, so removed cells are still children while
            // DrawParts adds the new ones in the same refresh.
            var pt = grid.transform;
            foreach (Transform child in pt)
            {
                Destroy(child.gameObject);
            }
        }
        /// <summary>
        /// отобразить все запчасти в лэйауте
        /// </summary>
        /// <param name="grid">объект с лэйаутом</param>
        /// <param name="items">список объектов для отрисовки</param>
        public void DrawParts(GameObject grid, List<Item> items)
        {
            foreach (var item in items)
            {
                // Each cell is an outline frame that is the grid child, with the part image
                // stretched inside it.
                var frame = _uiBuilder.DrawImage(0.0f, 0.0f, 1.0f, 1.0f, 
                    UIBuilder.getSpriteByName("Frame_buttons"),grid, Color.white,
                    false, grid.name + item.Sprite +"_Outline", true, false);
                var image = _uiBuilder.DrawImage(0.0f, 0.0f, 1.0f, 1.0f,
                    UIBuilder.getSpriteByName(item.Sprite), frame, Color.white, 
                    true, grid.name + item.Sprite + "_Image",false, false);
                frame.AddComponent<LayoutElement>();
            }
        }
        #endregion

        /// <summary>
        /// обновление
        /// </summary>
        public void Refresh()
        {
            // Requires Initial first. The list is created in Draw, and iterating it before then
            // throws.
            foreach (var controller in _controllers)
            {
                controller.Refresh();
            }
        }

        #region Вспомогательные методы

        private GalbeVia.Net.Model.Inventory GetInventory()
        {
            // Caches the singleton on first use, and later calls return that same stored
            // reference.
            return _inventory ?? (_inventory = GalbeVia.Net.Model.Inventory.GetInstance());
        }
        #endregion
    }
}
