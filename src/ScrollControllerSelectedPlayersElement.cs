/*
 * Builds one entry of the selected-players scroll list: a frame, a name title, HP and charge bars,
 * one extra bar picked by the player's type, four range-finder readouts, N/W/E/S letters and a
 * compass needle. Initial stores the UI, buffer and player, then InitialElements draws every
 * widget through the UI builder. It attaches controller components that subscribe to buffer events
 * and keep only messages for this player's id, so the entry updates itself after it is built.
 * Clicks on the frame reach the owning scroll controller through SelectedPlayers, and Selected and
 * Reset switch between highlighted and default colours.
 */
using GalbeVia;
using UnityEngine;
using UnityEngine.UI;

    /// <summary>
    /// Элемент скрола с 1-й видом поля
    /// </summary>
    public class ScrollControllerSelectedPlayersElement : MonoBehaviour
    {
        /// <summary>
        /// Frame image of the entry. InitialElements replaces it, and Selected and Reset recolour
        /// it, so it must be built before either is called.
        /// </summary>
        public GameObject background;
        /// <summary>
        /// Passed by ref to every controller attached in InitialElements, and each of them
        /// subscribes on it.
        /// </summary>
        IBuffer buffer;
        /// <summary>
        /// Copy of the player's id kept on the entry. The controllers get the id straight from
        /// viewPlayer.
        /// </summary>
        public string idPlayer;
        private UIGamePlay mainUI;
        public Text namePlayer;
        private ScrollControllerSelectedPlayers scrollControllerSelectedPlayers;
        /// <summary>
        /// Title strip behind the name. Its colour is one of the two states switched by Selected
        /// and Reset.
        /// </summary>
        public Image titleBackground;
        private ViewPlayer viewPlayer;

        /// <summary>
        /// Доступ к объекту построителя интерфейса
        /// </summary>
        private UIBuilder buider { get => mainUI.UIBuilderCur; }

        /// <summary>
        /// Entry point for a new list entry. The assignment order matters: mainUI, buffer and
        /// viewPlayer must all be set before InitialElements reads them.
        /// </summary>
        public void Initial(UIGamePlay mainUI, ViewPlayer viewPlayer, ScrollControllerSelectedPlayers scrollControllerSelectedPlayers)
        {
            this.mainUI = mainUI;
            buffer = mainUI.buffer;
            this.viewPlayer = viewPlayer;
            this.idPlayer = viewPlayer.id;
            this.scrollControllerSelectedPlayers = scrollControllerSelectedPlayers;
            // Runs last, because drawing needs the builder (through mainUI), the buffer and the
            // player data assigned above.
            InitialElements();
        }

        /// <summary>
        /// Draws the whole entry. It hides every type-specific widget, then shows and binds only
        /// the one matching viewPlayer.typePlayers, and ends in the unselected colour state.
        /// </summary>
        private void InitialElements()
        {
            // Outer panel holding the frame. The range-finder and compass controllers are attached
            // to this panel rather than to the frame.
            var stroke = buider.DrawPanel(0.01f, 0.02f, 0.99f, 0.95f, gameObject, "GamePlay_ScrollSelectedPlayers_Line_Stroke_Panel");
            background = buider.DrawImage(0.0f, 0.0f, 1.0f, 1.0f, UIBuilder.getSpriteByName("freym-dlya-robotov-4kh-16kh9"), stroke, Color.gray, true, "GamePlay_ScrollSelectedPlayers_Line_Background", false, true);
            titleBackground = buider.DrawImage(0.0625135f, 0.8791057f, 0.9402432f, 0.9908289f, mainUI.getSpriteByName("Zagolovok-dlya-imeni-robota"), background, new Color(0.2f, 0.2f, 0.2f), false, "GamePlay_ScrollSelectedPlayers_Line_Title_Background").GetComponent<Image>();
            // Attaching the click controller to the frame makes a click anywhere on the frame
            // report this player's id to the scroll controller.
            background.AddComponent<SelectedPlayers>().Initial(ref buffer, viewPlayer.id, scrollControllerSelectedPlayers);
            // Sliced (nine-slice) mode keeps the frame sprite's borders from stretching with the
            // entry's size.
            background.GetComponent<Image>().type = Image.Type.Sliced;
            namePlayer = buider.DrawText(0.1831457f, 0.8616217f, 0.8277417f, 0.9908289f, viewPlayer.name, background, "Untagged", Color.white, FontStyle.Normal, "GamePlay_ScrollSelectedPlayers_Line_NamePlayer", 14, TextAnchor.MiddleCenter).GetComponent<Text>();
            // HP and Charge occupy one vertical band (0.516 to 0.862); the type-specific bars use
            // the other (0.013 to 0.35).
            var HP_Background = buider.DrawImage(0.00624325f, 0.5162579f, 0.4142433f, 0.8616217f, mainUI.getSpriteByName("panel-robota-1"), background, Color.gray, false, "GamePlay_ScrollSelectedPlayers_Line_Hp_Background");
            var HP_Background_Prog = buider.DrawImage(0, 0, 1.0f, 1.0f, mainUI.getSpriteByName("panel-robota-1"), HP_Background, Color.red, false, "GamePlay_ScrollSelectedPlayers_Line_Hp_Background_Prog").GetComponent<Image>();
            // Filled horizontal mode lets SetValueParameter show the ratio of value to max by
            // setting fillAmount on this overlay.
            HP_Background_Prog.type = Image.Type.Filled;
            HP_Background_Prog.fillMethod = Image.FillMethod.Horizontal;
            var Charge_Background = buider.DrawImage(0.5874865f, 0.5162579f, 0.993f, 0.8616217f, mainUI.getSpriteByName("panel-robota-2"), background, Color.green, false, "GamePlay_ScrollSelectedPlayers_Line_Charge_Background");
            var Charge_Background_Prog = buider.DrawImage(0, 0, 1.0f, 1.0f, mainUI.getSpriteByName("panel-robota-2"), Charge_Background, Color.green, false, "GamePlay_ScrollSelectedPlayers_Line_Charge_Background_Prog").GetComponent<Image>();
            Charge_Background_Prog.type = Image.Type.Filled;
            Charge_Background_Prog.fillMethod = Image.FillMethod.Horizontal;
            var Crystals_Background = buider.DrawImage(0.00624325f, 0.013f, 0.4142433f, 0.35f, mainUI.getSpriteByName("panel-robota-4"), background, Color.gray, false, "GamePlay_ScrollSelectedPlayers_Line_Crystals_Background");
            var Crystals_Background_Prog = buider.DrawImage(0, 0, 1.0f, 1.0f, mainUI.getSpriteByName("panel-robota-4"), Crystals_Background, Color.blue, false, "GamePlay_ScrollSelectedPlayers_Line_Crystals_Background_Prog").GetComponent<Image>();
            Crystals_Background_Prog.type = Image.Type.Filled;
            Crystals_Background_Prog.fillMethod = Image.FillMethod.Horizontal;
            // Energy, Repairs, Ammo and Shield backgrounds share the same rectangle (0.587 to
            // 0.993 by 0.013 to 0.35). This works only because the switch below shows at most one
            // of them; Crystals uses the opposite side.
            var Energy_Background = buider.DrawImage(0.5874865f, 0.013f, 0.993f, 0.35f, mainUI.getSpriteByName("panel-robota-3"), background, Color.gray, false, "GamePlay_ScrollSelectedPlayers_Line_Energy_Background");
            var Energy_Background_Prog = buider.DrawImage(0, 0, 1.0f, 1.0f, mainUI.getSpriteByName("panel-robota-3"), Energy_Background, Color.yellow, false, "GamePlay_ScrollSelectedPlayers_Line_Energy_Background_Prog").GetComponent<Image>();
            Energy_Background_Prog.type = Image.Type.Filled;
            Energy_Background_Prog.fillMethod = Image.FillMethod.Horizontal;
            var Repairs_Background = buider.DrawImage(0.5874865f, 0.013f, 0.993f, 0.35f, mainUI.getSpriteByName("panel-robota-3"), background, Color.gray, false, "GamePlay_ScrollSelectedPlayers_Line_Repairs_Background");
            var Repairs_Background_Prog = buider.DrawImage(0, 0, 1.0f, 1.0f, mainUI.getSpriteByName("panel-robota-3"), Repairs_Background, Color.green, false, "GamePlay_ScrollSelectedPlayers_Line_Repairs_Background_Prog").GetComponent<Image>();
            Repairs_Background_Prog.type = Image.Type.Filled;
            Repairs_Background_Prog.fillMethod = Image.FillMethod.Horizontal;
            var Ammo_Background = buider.DrawImage(0.5874865f, 0.013f, 0.993f, 0.35f, mainUI.getSpriteByName("panel-robota-3"), background, Color.gray, false, "GamePlay_ScrollSelectedPlayers_Line_Ammo_Background");
            var Ammo_Background_Prog = buider.DrawImage(0, 0, 1.0f, 1.0f, mainUI.getSpriteByName("panel-robota-3"), Ammo_Background, Color.yellow, false, "GamePlay_ScrollSelectedPlayers_Line_Ammo_Background_Prog").GetComponent<Image>();
            Ammo_Background_Prog.type = Image.Type.Filled;
            Ammo_Background_Prog.fillMethod = Image.FillMethod.Horizontal;
            var Shield_Background = buider.DrawImage(0.5874865f, 0.013f, 0.993f, 0.35f, mainUI.getSpriteByName("panel-robota-3"), background, Color.gray, false, "GamePlay_ScrollSelectedPlayers_Line_Shield_Background");
            var Shield_Background_Gray = buider.DrawImage(0, 0, 1.0f, 1.0f, mainUI.getSpriteByName("panel-robota-3"), Shield_Background, Color.blue, false, "GamePlay_ScrollSelectedPlayers_Line_Shield_Background_Gray").GetComponent<Image>();
            Shield_Background_Gray.type = Image.Type.Filled;
            Shield_Background_Gray.fillMethod = Image.FillMethod.Horizontal;
            // Every type-specific background and fill is hidden first. The switch re-enables only
            // the one that belongs to the player's type.
            Crystals_Background.SetActive(false);
            Crystals_Background_Prog.gameObject.SetActive(false);
            Energy_Background.SetActive(false);
            Energy_Background_Prog.gameObject.SetActive(false);
            Repairs_Background.SetActive(false);
            Repairs_Background_Prog.gameObject.SetActive(false);
            Ammo_Background.SetActive(false);
            Ammo_Background_Prog.gameObject.SetActive(false);
            Shield_Background.SetActive(false);
            Shield_Background_Gray.gameObject.SetActive(false);
            // Icons sit inside their bars; for example, the HP icon spans 0.05 to 0.196 of the HP
            // bar's 0.006 to 0.414.
            var HP_Image = buider.DrawImage(0.05f, 0.5862261f
                                                    , 0.1956322f, 0.8005159f
                                                    , mainUI.getSpriteByName("heart96"), background, Color.red, false, "GamePlay_ScrollSelectedPlayers_Line_Hp_Image");
            var Charge_Image = buider.DrawImage(0.6312432f, 0.5862261f
                                                    , 0.775f, 0.8005159f
                                                    , mainUI.getSpriteByName("battery96"), background, Color.green, false, "GamePlay_ScrollSelectedPlayers_Line_Charge_Image");
            var Crystals_Image = buider.DrawImage(0.05f, 0.07f
                                                    , 0.1956322f, 0.28f
                                                    , mainUI.getSpriteByName("crystall96"), background, Color.gray, false, "GamePlay_ScrollSelectedPlayers_Line_Crystals_Image");
            var Energy_Image = buider.DrawImage(0.6312432f, 0.07f
                                                    , 0.775f, 0.28f
                                                    , mainUI.getSpriteByName("energy96"), background, Color.gray, false, "GamePlay_ScrollSelectedPlayers_Line_Energy_Image");
            var Repairs_Image = buider.DrawImage(0.6312432f, 0.07f
                                                    , 0.775f, 0.28f
                                                    , UIBuilder.getSpriteByName("24"), background, Color.green, false, "GamePlay_ScrollSelectedPlayers_Line_Repairs_Image");
            var Ammo_Image = buider.DrawImage(0.6312432f, 0.07f
                                                    , 0.775f, 0.28f
                                                    , UIBuilder.getSpriteByName("ammo"), background, Color.yellow, false, "GamePlay_ScrollSelectedPlayers_Line_Ammo_Image");
            var Shield_Image = buider.DrawImage(0.6312432f, 0.07f
                                                    , 0.775f, 0.28f
                                                    , UIBuilder.getSpriteByName("26"), background, Color.blue, false, "GamePlay_ScrollSelectedPlayers_Line_Shield_Image");
            // The texts "100" and "150", and "-" in the other value labels, are shown only until
            // the first SetValueParameter message for this id replaces them.
            GameObject HP_Value = buider.DrawText(0.195f, 0.51f
                                                    , 0.41f, 0.86f
                                                    , "100", background, "Untagged", Color.white, FontStyle.Normal, "GamePlay_ScrollSelectedPlayers_Line_Hp_Value", 15, TextAnchor.MiddleCenter);
            GameObject Charge_Value = buider.DrawText(0.77f, 0.51f
                                                    , 0.99f, 0.86f
                                                    , "150", background, "Untagged", Color.white, FontStyle.Normal, "GamePlay_ScrollSelectedPlayers_Line_Charge_Value", 15, TextAnchor.MiddleCenter);
            GameObject Crystals_Value = buider.DrawText(0.195f, 0.013f
                                                    , 0.41f, 0.35f
                                                    , "-", background, "Untagged", Color.white, FontStyle.Normal, "GamePlay_ScrollSelectedPlayers_Line_Crystals_Value", 15, TextAnchor.MiddleCenter);
            GameObject Energy_Value = buider.DrawText(0.77f, 0.013f
                                                    , 0.95f, 0.35f
                                                    , "-", background, "Untagged", Color.white, FontStyle.Normal, "GamePlay_ScrollSelectedPlayers_Line_Energy_Value", 15, TextAnchor.MiddleCenter);
            GameObject Repairs_Value = buider.DrawText(0.77f, 0.013f
                                                    , 0.95f, 0.35f
                                                    , "-", background, "Untagged", Color.white, FontStyle.Normal, "GamePlay_ScrollSelectedPlayers_Line_Repairs_Value", 15, TextAnchor.MiddleCenter);
            GameObject Ammo_Value = buider.DrawText(0.77f, 0.013f
                                                    , 0.95f, 0.35f
                                                    , "-", background, "Untagged", Color.white, FontStyle.Normal, "GamePlay_ScrollSelectedPlayers_Line_Ammo_Value", 15, TextAnchor.MiddleCenter);
            GameObject Shield_Value = buider.DrawText(0.77f, 0.013f
                                                    , 0.95f, 0.35f
                                                    , "-", background, "Untagged", Color.white, FontStyle.Normal, "GamePlay_ScrollSelectedPlayers_Line_Shield_Value", 15, TextAnchor.MiddleCenter);
            // HP and Charge are bound for every player type. Note that the Charge label listens to
            // the ...Energy key, while the Energy slot below listens to ...Battery.
            HP_Value.AddComponent<SetValueParameter>().Initial(ref buffer, viewPlayer.id, keyEvents.on_GamePlay_View_SetValueParamsHP, HP_Background_Prog);
            Charge_Value.AddComponent<SetValueParameter>().Initial(ref buffer, viewPlayer.id, keyEvents.on_GamePlay_View_SetValueParamsEnergy, Charge_Background_Prog);
            // Type-specific icons and labels are hidden like their bars. Only the switch case
            // turns them back on and attaches a SetValueParameter.
            Crystals_Image.SetActive(false);
            Crystals_Value.SetActive(false);
            Energy_Image.SetActive(false);
            Energy_Value.SetActive(false);
            Repairs_Image.SetActive(false);
            Repairs_Value.SetActive(false);
            Ammo_Image.SetActive(false);
            Ammo_Value.SetActive(false);
            Shield_Image.SetActive(false);
            Shield_Value.SetActive(false);
            // Only the matching case gets a subscribed label. For a type with no case, such as
            // anything other than these five, the entry shows just HP and Charge.
            switch (viewPlayer.typePlayers)
            {
                case TypeGameObject.tgoPicker:
                    Crystals_Background.SetActive(true);
                    Crystals_Background_Prog.gameObject.SetActive(true);
                    Crystals_Image.SetActive(true);
                    Crystals_Value.SetActive(true);
                    // Only this bound label updates its bar; the hidden slots are never
                    // subscribed.
                    Crystals_Value.AddComponent<SetValueParameter>().Initial(ref buffer, viewPlayer.id, keyEvents.on_GamePlay_View_SetValueParamsCrystals, Crystals_Background_Prog);
                    break;
                case TypeGameObject.tgoEnergyBot:
                    Energy_Background.SetActive(true);
                    Energy_Background_Prog.gameObject.SetActive(true);
                    Energy_Image.SetActive(true);
                    Energy_Value.SetActive(true);
                    Energy_Value.AddComponent<SetValueParameter>().Initial(ref buffer, viewPlayer.id, keyEvents.on_GamePlay_View_SetValueParamsBattery, Energy_Background_Prog);
                    break;
                case TypeGameObject.tgoRepairer:
                    Repairs_Background.SetActive(true);
                    Repairs_Background_Prog.gameObject.SetActive(true);
                    Repairs_Image.SetActive(true);
                    Repairs_Value.SetActive(true);
                    Repairs_Value.AddComponent<SetValueParameter>().Initial(ref buffer, viewPlayer.id, keyEvents.on_GamePlay_View_SetValueParamsRepairs, Repairs_Background_Prog);
                    break;
                case TypeGameObject.tgoWarrior:
                    Ammo_Background.SetActive(true);
                    Ammo_Background_Prog.gameObject.SetActive(true);
                    Ammo_Image.SetActive(true);
                    Ammo_Value.SetActive(true);
                    Ammo_Value.AddComponent<SetValueParameter>().Initial(ref buffer, viewPlayer.id, keyEvents.on_GamePlay_View_SetValueParamsAmmo, Ammo_Background_Prog);
                    break;
                case TypeGameObject.tgoDefender:
                    Shield_Background.SetActive(true);
                    Shield_Background_Gray.gameObject.SetActive(true);
                    Shield_Image.SetActive(true);
                    Shield_Value.SetActive(true);
                    Shield_Value.AddComponent<SetValueParameter>().Initial(ref buffer, viewPlayer.id, keyEvents.on_GamePlay_View_SetValueParamsShield, Shield_Background_Gray);
                    break;
                default:
                    break;
            }
            // The four readouts start with "01" to "04". SetValueRelativelyRangeFinder overwrites
            // them with the forward, left, right and backward values from its event.
            var rangeFinder1 = buider.DrawText(0.4267298f, 0.6300001f, 0.5812433f, 0.7742261f, "01", background, "Untagged", new Color(1, 0.8f, 0), FontStyle.Normal, "GamePlay_ScrollSelectedPlayers_Line_Forward", 16, TextAnchor.MiddleCenter);
            var rangeFinder2 = buider.DrawText(0.1457297f, 0.35f, 0.3142433f, 0.508742f, "02", background, "Untagged", new Color(1, 0.8f, 0), FontStyle.Normal, "GamePlay_ScrollSelectedPlayers_Line_Left", 16, TextAnchor.MiddleCenter);
            var rangeFinder3 = buider.DrawText(0.7f, 0.35f, 0.8622704f, 0.508742f, "03", background, "Untagged", new Color(1, 0.8f, 0), FontStyle.Normal, "GamePlay_ScrollSelectedPlayers_Line_Right", 16, TextAnchor.MiddleCenter);
            var rangeFinder4 = buider.DrawText(0.4267298f, 0.07877395f, 0.5812433f, 0.236258f, "04", background, "Untagged", new Color(1, 0.8f, 0), FontStyle.Normal, "GamePlay_ScrollSelectedPlayers_Line_Backward", 16, TextAnchor.MiddleCenter);
            // The N, W, E and S letters get no controller, so they stay fixed while the compass
            // needle rotates.
            var pointN = buider.DrawText(0.4267298f, 0.73f, 0.5812433f, 0.8703637f, "N", background, "Untagged", new Color(1, 1f, 1), FontStyle.Normal, "GamePlay_ScrollSelectedPlayers_Line_N", 16, TextAnchor.MiddleCenter);
            var pointW = buider.DrawText(0.00624325f, 0.358742f, 0.1644865f, 0.5f, "W", background, "Untagged", new Color(1, 1f, 1), FontStyle.Normal, "GamePlay_ScrollSelectedPlayers_Line_W", 16, TextAnchor.MiddleCenter);
            var pointE = buider.DrawText(0.8527297f, 0.35f, 1f, 0.508742f, "E", background, "Untagged", new Color(1, 1f, 1), FontStyle.Normal, "GamePlay_ScrollSelectedPlayers_Line_E", 16, TextAnchor.MiddleCenter);
            var pointS = buider.DrawText(0.4267298f, 0f, 0.5812433f, 0.14f, "S", background, "Untagged", new Color(1, 1f, 1), FontStyle.Normal, "GamePlay_ScrollSelectedPlayers_Line_S", 16, TextAnchor.MiddleCenter);
            // The order of the four Text arguments matters: forward, left, right, backward must
            // match the parameter order of SetValueRelativelyRangeFinder.Initial.
            stroke.AddComponent<SetValueRelativelyRangeFinder>().Initial(ref buffer, viewPlayer.id
                , rangeFinder1.GetComponent<Text>()
                , rangeFinder2.GetComponent<Text>()
                , rangeFinder3.GetComponent<Text>()
                , rangeFinder4.GetComponent<Text>());
            // The needle image that SetValueCompas rotates about z.
            var compas = buider.DrawImage(0.4392433f, 0.2974841f, 0.5625136f, 0.568742f, mainUI.getSpriteByName("Ukazatel-kompasa"), background, Color.yellow, false, "GamePlay_ScrollSelectedPlayers_Line_Compas_Image");
            stroke.AddComponent<SetValueCompas>().Initial(ref buffer, viewPlayer.id, compas);
            // Puts the entry in the unselected colour state, the same colours used when the title
            // and frame were drawn.
            Reset();
        }

        /// <summary>
        /// Highlighted state: a yellow-orange title (1, 0.8, 0), black name text and a white frame.
        /// It needs InitialElements to have run, or the referenced widgets do not exist.
        /// </summary>
        public void Selected()
        {
            titleBackground.color = new Color(1f, 0.8f, 0f);
            namePlayer.color = Color.black;
            background.GetComponent<Image>().color = Color.white;
        }

        /// <summary>
        /// Default, unselected colours. They match the values used at draw time, so calling it
        /// after Selected undoes the highlight exactly.
        /// </summary>
        public void Reset()
        {
            titleBackground.color = new Color(0.2f, 0.2f, 0.2f);
            namePlayer.color = Color.white;
            background.GetComponent<Image>().color = Color.grey;
        }
    }
