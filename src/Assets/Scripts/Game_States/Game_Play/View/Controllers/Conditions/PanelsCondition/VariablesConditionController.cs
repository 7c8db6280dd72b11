/*
 * Lists the current player's variables as buttons in a horizontally scrolling strip, so one can be
 * picked as an integer value for a condition. Initial builds the title, scroll view, arrow buttons
 * and scroll helper once, then hides the panel. Each Show makes the panel visible again and calls
 * Redraw, which reads the variable names afresh and rebuilds the strip. A pressed button reaches
 * Pressing through ButtonCondition, which hands the type and the variable name on to the owning
 * ConditionController.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game_States.Game_Play.View.Controllers.Conditions.PanelsCondition
{
    class VariablesConditionController : PanelCondition
    {
        /// <summary>
        /// Title text that Redraw overwrites with the robot's name and with whether it has any
        /// variables.
        /// </summary>
        private Text PanelName;
        /// <summary>
        /// Created in Initial. Redraw relies on it, so Show must not run before Initial.
        /// </summary>
        private UIScrollViewButton _scroll;

        private Button buttonScrollUp;
        private Button buttonScrollDown;

        public VariablesConditionController()
        { }

        public override void Show()
        {
            gameObject.SetActive(true);
            Redraw();
        }

        public override void Close()
        {
            gameObject.SetActive(false);
        }

        public override void Initial(ConditionController mainController)
        {
            this.mainController = mainController;

            #region Заголовок

            PanelName = mainController.ui.UIBuilderCur.DrawText(0.0f, 0.7f, 1f, 1f, "Переменные", base.gameObject, "Untagged",
                Color.white, FontStyle.Normal, "GamePlay_ConditionsController_SelectedConditions_Variables_Title", 30, TextAnchor.MiddleCenter, false).GetComponent<Text>();

            #endregion

            #region Прокрутка

            ScrollRect rect = mainController.ui.UIBuilderCur.DrawScrollView(0.1f, 0.3f, 0.9f, 0.7f, base.gameObject,
                "GamePlay_ConditionsController_SelectedConditions_Variables_Scroll", false, true, false, false).GetComponent<ScrollRect>();

            // The up button sits at the left edge and carries the left arrow image. The down
            // button sits at the right edge with the right arrow, matching the LeftToRight scroll
            // direction passed below.
            buttonScrollUp  = mainController.ui.UIBuilderCur.DrawButton(0f, 0.3f, 0.1f, 0.7f, UIBuilder.getSpriteByName("UISprite"), Color.gray, Color.white,
                String.Empty, base.gameObject, FontStyle.Normal, "GamePlay_ConditionsController_SelectedConditions_Variables_ButtonScrollUp", 14, TextAnchor.MiddleCenter).GetComponent<Button>();


            buttonScrollDown = mainController.ui.UIBuilderCur.DrawButton(0.9f, 0.3f, 1f, 0.7f, UIBuilder.getSpriteByName("UISprite"), Color.gray, Color.white,
                String.Empty, base.gameObject, FontStyle.Normal, "GamePlay_ConditionsController_SelectedConditions_Variables_ButtonScrollDown", 14, TextAnchor.MiddleCenter).GetComponent<Button>();

            mainController.ui.UIBuilderCur.DrawImage(0.45f, 0.2f, 0.55f, 0.8f, UIBuilder.getSpriteByName("scroll_arrow_left"), buttonScrollUp.gameObject,
                 Color.yellow, true);
            mainController.ui.UIBuilderCur.DrawImage(0.45f, 0.2f, 0.55f, 0.8f, UIBuilder.getSpriteByName("scroll_arrow_right"), buttonScrollDown.gameObject,
                 Color.yellow, true);

            _scroll = base.gameObject.AddComponent<UIScrollViewButton>();
            // The 5 passed here is the same number Redraw uses to decide whether the arrow buttons
            // are shown.
            _scroll.Intial(ref rect, ref buttonScrollDown, ref buttonScrollUp, Scrollbar.Direction.LeftToRight, 5);

            #endregion

            #region Колонтикул

            namePanel = "Переменные";
            #endregion

            // The panel stays hidden until Show, which also fills the list.
            this.Close();
        }

        private void Redraw()
        {
            // Emptying the strip first keeps repeated Show calls from stacking copies of the same
            // buttons.
            _scroll.Clear(false);
            ViewPlayer _current =  mainController.ui.currentViewLevel.GetCurrentPlayerState();
            List<string> names = _current.currentMemory.GetVariableStorage().GetNamesList();

            // The arrows appear only when there are more than five names. For example, six names
            // show both arrows, while five or fewer hide both.
            if (names.Count > 5)
            {
                buttonScrollUp.gameObject.SetActive(true);
                buttonScrollDown.gameObject.SetActive(true);
            }
            else
            {
                buttonScrollUp.gameObject.SetActive(false);
                buttonScrollDown.gameObject.SetActive(false);
            }

            // With no variables, the title reports that the robot has none and no buttons are
            // built. The arrows were already hidden above, because zero is not more than five.
            if (names.Count == 0)
            {
                PanelName.text = "Переменные робота " + _current.name + " не заданы";
                return;
            }
            PanelName.text = "Переменные робота " + _current.name + ":";

            foreach(String str in names)
            {
              
                // Object names embed the variable name. For example, a variable count gives
                // ..._var_count_wrapper for the panel and ..._var_count for its button.
                GameObject panel = mainController.ui.UIBuilderCur.DrawPanel(0.0f , 0.0f, 1f, 1f, null, "GamePlay_ConditionsController_SelectedConditions_TypesObject_var_" + str + "_wrapper");
                var button = mainController.ui.UIBuilderCur.DrawButton(0.05f, 0.2f, 0.95f, 0.8f,null, Color.grey, Color.grey, str, panel,
                FontStyle.Normal, "GamePlay_ConditionsController_SelectedConditions_TypesObject_var_" + str, 14, TextAnchor.MiddleCenter, Color.white);
                // Every variable is offered as an integer value, and its button reports back
                // through Pressing with the variable name as the value.
                button.AddComponent<ButtonCondition>().Initial(ref mainController.ui.buffer, this, ConditionController.TypeValue._integer, str);
                _scroll.AddElement(panel, 0.2f, 1);
            }
        }
        /// <summary>
        /// Forwards any type without checking it, whereas the rangefinder panel accepts only
        /// integers.
        /// </summary>
        public override void Pressing(ConditionController.TypeValue typeValue, string value)
        {
            mainController.SetValue(typeValue, value);
        }
    }

}
