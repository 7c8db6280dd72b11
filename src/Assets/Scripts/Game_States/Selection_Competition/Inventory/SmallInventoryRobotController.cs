/*
 * Draws a compact card for one robot on the competition selection screen. Initialize builds a
 * title text, an avatar image and a two-column part grid on the object's own Image, and caches the
 * robot's recipe condition. Refresh wipes the grid and, when the inventory holds the robot's
 * recipe, tints the avatar and frame by assembled state and draws four part cells. Each cell is
 * dimmed when the part is not held and gets a FrameBlame highlight when the part is among the last
 * added ids. Without the recipe the card turns fully transparent.
 */
using System;
using System.Runtime.CompilerServices;
using System.Security.Policy;
using Assets.Scripts.Network.GalbeVia.Net.Model;
using UnityEngine;
using UnityEngine.UI;
using Item = GalbeVia.Net.Model.Item;

namespace Assets.Scripts.Game_States.Selection_Competition.Inventory
{
    /// <summary>
    /// контроллер маленького отображения инвентаря
    /// </summary>
    [RequireComponent(typeof(Image))]
    public class SmallInventoryRobotController : MonoBehaviour 
    {
        //ссылка на построитель UI    
        private UIBuilder _builder;
        //объект с сеткой для деталей
        private GameObject _gridObject;
        //БД
        private ItemDatabase _db;
        //ссылка на состояние роботов
        private GalbeVia.Net.Model.RobotCondition _robotCondition;
        //Ссылка на аватарку
        private Image _avatar;
        //имя робота
        private string _robotName;
        //ссылка на текст с названием класса робота
        private Text _titleText;
        //название класса робота
        private string _titleName;
        //ссылка на лэйаут робота
        private Image _frame;

        private const string RedColor = "#9E000D";
        private const string WhiteColor = "#FFFFFF";
        private const string GrayColor = "#ADADAD";
        private const string GreenColor = "#019E0C";

        #region Методы для общения с внешними классами

        /// <summary>
        /// контуктор
        /// </summary>
        /// <param name="builder">ссылка на строитель UI</param>
        /// <param name="robotName">имя робота</param>
        public void Initialize(UIBuilder builder, string robotName, string title)
        {
            _builder = builder;
            _robotName = robotName;
            _db = ItemDatabase.Instance;
            // The frame is the Image required on this object, and it is recoloured on each refresh
            // to signal whether the robot is assembled.
            _frame = GetComponent<Image>();
            _titleName = title;
            // The title takes the top fifth of the card (y 0.8 to 1.0). The avatar and grid share
            // the lower 80 percent, left half and right half.
            _titleText = _builder.DrawText(0.0f, 0.8f, 1.0f, 1.0f,
                title, gameObject,"Untagged", Color.white, FontStyle.Normal,
                $"SmallInventory_{name}_Title",16, TextAnchor.MiddleCenter, true).GetComponent<Text>();

            var avatar = _builder.DrawImage(0.0f, 0.0f, 0.5f, 0.8f,
                UIBuilder.getSpriteByName(_robotName), gameObject, Color.white, true,
                $"SmallInventory_{name}_Avatar", false, false);

            _avatar = avatar.GetComponent<Image>();

            _gridObject = _builder.DrawPanel(0.5f, 0.0f, 1.0f, 0.8f, 
                gameObject, $"SmallInventory_{_robotName}_Grid");

            var lg = _gridObject.AddComponent<GridLayoutGroup>();
            // Cell size follows the card's pixel height. On a 100-pixel card each cell is 34
            // pixels with 2-pixel gaps, so two rows take 70 pixels inside the grid's 80.
            var parentSize = _builder.GetSizeOfObjectInPixels(gameObject);
            lg.cellSize = new Vector2(parentSize.y * 0.34f, parentSize.y * 0.34f);
            lg.spacing = new Vector2(parentSize.y * 0.02f, parentSize.y * 0.02f);
            lg.childAlignment = TextAnchor.MiddleCenter;
            lg.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
            // Two fixed columns arrange the four drawn part cells as a 2 by 2 block.
            lg.constraintCount = 2;

            // The condition is fetched once by robot name, and Refresh reuses it for the part ids.
            // Initialize must therefore precede Refresh.
            _robotCondition = GetInventory().RobotConditions[_robotName];
        }

        /// <summary>
        /// очистить сетку
        /// </summary>
        private void ClearGrid()
        {
            // Destroy runs after the current frame update, so old cells are removed while the new
            // ones are created during the same Refresh.
            foreach (Transform child in _gridObject.transform)
                Destroy(child.gameObject);
        }

        /// <summary>
        /// обновить отображение
        /// </summary>
        public void Refresh()
        {
            
            ClearGrid();
            var inventory = GetInventory();
            // Whether the recipe is held decides if the card is shown at all.
            if (inventory.ContainsRecipe(_robotName))
            {
                _avatar.sprite = UIBuilder.getSpriteByName(_robotName);
                // An unassembled robot keeps its avatar visible at 22 percent opacity. The frame
                // turns green when the robot is assembled and yellow otherwise.
                _avatar.color = inventory.IsRobotAssembled(_robotName) ? Color.white : new Color(1.0f, 1.0f, 1.0f, 0.22f);
                _frame.color = inventory.IsRobotAssembled(_robotName) ? new Color(0.06f, 0.76f, 0.1f) : new Color(1.0f, 1.0f, 0.05f);
                _titleText.text = _titleName;
                // Draws the recipe parts at indices 1 to 4, which gives four cells to fill the 2
                // by 2 grid. Index 0 is not drawn here.
                for (var i = 1; i < 5; i++)
                {
                    DrawPart(_db.GetItem(_robotCondition.Parts[i]), inventory);
                }
            }
            else
            {
                // A fully transparent avatar and frame hide the card while keeping its objects for
                // later refreshes.
                _avatar.color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
                _frame.color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
                _titleText.text = string.Empty;
            }
        }

        /// <summary>
        /// отрисовать одну деталь
        /// </summary>
        /// <param name="item">деталь</param>
        private void DrawPart(Item item, GalbeVia.Net.Model.Inventory inventory)
        {
            // Held parts draw at full opacity and missing ones at 22 percent. The outline image is
            // parented to the part image, so both sit in the same grid cell.
            var isAssembly = inventory.Contains(item.ItemId);
            var partObject = _builder.DrawImage(0.0f, 0.0f, 1.0f, 1.0f, UIBuilder.getSpriteByName(item.Sprite), 
                _gridObject, isAssembly ? Color.white : new Color(1.0f, 1.0f, 1.0f, 0.22f), true,
                $"SmallInventory_Grif_part_{item.Sprite}_Image", false, false);
            var frame = _builder.DrawImage(0.0f, 0.0f, 1.0f, 1.0f,
                UIBuilder.getSpriteByName("Frame_buttons"), partObject, isAssembly ? Color.white : new Color(1.0f, 1.0f, 1.0f, 0.22f),
                false, $"SmallInventory_Grif_part_{item.Sprite}_Image", true, false);
            // Recently added parts get a FrameBlame highlight in the same green or yellow as the
            // card frame. UISmallInventory clears the last-added set after each refresh, so only
            // parts new since the previous refresh are marked.
            if (inventory.GetLastAdded().Contains(item.ItemId))
            {
                frame.AddComponent<FrameBlame>().SetColor(inventory.IsRobotAssembled(_robotName)
                    ? new Color(0.06f, 0.76f, 0.1f) 
                    : new Color(1.0f, 1.0f, 0.05f));
            }
        }

        /// <summary>
        /// получить объект с бэк-инфой
        /// </summary>
        /// <returns>объект с бэк-инфой</returns>

        private GalbeVia.Net.Model.Inventory GetInventory()
        {
            // Returns the current singleton on every call, so each check sees the latest
            // inventory.
            return GalbeVia.Net.Model.Inventory.GetInstance();
        }
        #endregion

        #region Вспомогательные методы

        /// <summary>
        /// получить строку с названием моба
        /// </summary>
        /// <returns></returns>
        private string GetTitleString()
        {

            if (GetInventory().ContainsRecipe(_robotName))
            {
                var color = GrayColor;
                if (GetInventory().IsRobotAssembled(_robotName))
                {
                    color = WhiteColor;
                }
                return string.Format("<color={0}>{1}</color>", color,_titleName);
            }
            return string.Empty;
        }
        #endregion
    }
}
