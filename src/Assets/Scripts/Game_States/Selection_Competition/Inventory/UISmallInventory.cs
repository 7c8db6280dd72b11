/*
 * Builds the strip of available robots on the competition selection screen. It holds a framed
 * background with a title, a static Humanoid card, and four cards for picker, energy, defender and
 * warrior robots, each run by a SmallInventoryRobotController. Refresh updates every card and then
 * clears the inventory's last-added list, so part highlights last for one refresh. Initialize must
 * run first, because it creates the controller array and draws the cards.
 */
using GalbeVia.Net.Model;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game_States.Selection_Competition.Inventory
{
    /// <summary>
    /// класс для отображения маленького инвенторя на экране выбора соревнований
    /// </summary>
    public class UISmallInventory : MonoBehaviour
    {

        //ссылка на строитель UI
        private UIBuilder _builder;
        /// <summary>
        /// Sized for five entries, but only the first four are filled. Slot 4 stays null and
        /// Refresh skips it.
        /// </summary>
        private SmallInventoryRobotController[] _controllers;

        public void Initialize(UIBuilder builder)
        {
            _builder = builder;
            _controllers = new SmallInventoryRobotController[5];
            DrawPanels();
        }

        /// <summary>
        /// отрисовка панелей для отображения инвенторя
        /// </summary>
        private void DrawPanels()
        {
            var frameSprite = UIBuilder.getSpriteByName("Frame_buttons");
            var mainPanel = _builder.DrawImage(0.0f, 0.0f, 1.0f, 1.0f, frameSprite, gameObject, 
                Color.white, false, $"SelectionCompetition_SmallInventory_Picker_Panel", true, false);

            var mainTitle = _builder.DrawText(0.0f, 0.8f, 1.0f, 1.0f, "Доступные роботы",
                gameObject, "Untagged", Color.white, FontStyle.Normal,
                "SelectionCompetition_SmallInventory_Title", 20, TextAnchor.MiddleCenter, false);


            // The Humanoid card is drawn once with a fixed title and avatar and has no controller,
            // so refreshes never change it.
            var HumanoidPanel = _builder.DrawImage(0.01f, 0.05f, 0.09f, 0.8f, frameSprite, gameObject, UnityEngine.Color.white, true, "SelectionCompetition_SmallInventory_Picker_Panel", true, false);
            var HumanoidTitle = _builder.DrawText(0.0f, 0.8f, 1.0f, 1.0f,
                "Гуманоид", HumanoidPanel, "Untagged", Color.white, FontStyle.Normal, "SmallInventory_Humanoid_Title", 18, TextAnchor.MiddleCenter, true);
            var HumanoidAvatar = _builder.DrawImage(0.0f, 0.0f, 1.0f, 0.8f, UIBuilder.getSpriteByName("Humanoid"), HumanoidPanel, UnityEngine.Color.white, true, "SmallInventory_Humanoid_Avatar", false, false);



            // Cards sit side by side from x 0.1 to 0.89, each 0.19 wide with a 0.01 gap, after the
            // Humanoid card at 0.01 to 0.09.
            var picterPanel = _builder.DrawImage(0.1f, 0.05f, 0.29f, 0.8f, frameSprite, gameObject, UnityEngine.Color.gray, true, "SelectionCompetition_SmallInventory_Picker_Panel", true, false);
            var energyPanel = _builder.DrawImage(0.3f, 0.05f, 0.49f, 0.8f, frameSprite, gameObject, UnityEngine.Color.gray, true, "SelectionCompetition_SmallInventory_Energy_Panel", true, false);
            var defenderPanel = _builder.DrawImage(0.5f, 0.05f, 0.69f, 0.8f, frameSprite, gameObject, UnityEngine.Color.gray, true, "SelectionCompetition_SmallInventory_Defender_Panel", true, false);
            var warriorPanel = _builder.DrawImage(0.7f, 0.05f, 0.89f, 0.8f, frameSprite, gameObject, UnityEngine.Color.gray, true, "SelectionCompetition_SmallInventory_Warrior_Panel", true, false);
            // Each controller sits on its own card panel and uses the robot key for both sprite
            // and recipe lookup.
            _controllers[0] = picterPanel.AddComponent<SmallInventoryRobotController>();
            _controllers[0].Initialize(_builder, "Picker", "Сборщик");
            _controllers[1] = energyPanel.AddComponent<SmallInventoryRobotController>();
            _controllers[1].Initialize(_builder, "Energy", "Энергобот");
            _controllers[2] = defenderPanel.AddComponent<SmallInventoryRobotController>();
            _controllers[2].Initialize(_builder, "Defender", "Защитник");
            _controllers[3] = warriorPanel.AddComponent<SmallInventoryRobotController>();
            _controllers[3].Initialize(_builder, "Warrior", "Воин");

            // The immediate refresh fills the cards with the current inventory state.
            Refresh();
        }
        /// <summary>
        /// отрисовка отображения гуманойда
        /// </summary>

        private void DrawHumanoidPanel()
        {

        }
        /// <summary>
        /// обновить отображение
        /// </summary>
        public void Refresh()
        {
            foreach (var controller in _controllers)
            {
                // The null check skips the unfilled fifth slot.
                if (controller != null)
                    controller.Refresh();
            }
            // Cleared only after every card has read the last-added ids, so all cards highlight
            // the same new parts. Clearing earlier would drop every highlight.
            GalbeVia.Net.Model.Inventory.GetInstance().ClearLastAdded();
        }
    }
}
