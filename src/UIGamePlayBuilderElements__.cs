/*
 * UIController subclasses that bind list-entry widgets to the shared buffer. Each Initial calls
 * base.Initial and, except for SelectedPlayers, subscribes a handler to a keyEvents key.
 * Per-player handlers expect a Dictionary<string, object> with an "id" entry and drop messages for
 * other ids, since every entry subscribes to the same key. Other controllers take a plain string
 * or a boxed int. SetValueCompas stores a target angle from each message and moves the needle
 * toward it in Update; SelectedPlayers only forwards clicks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GalbeVia;
using UnityEngine.UI;

    /// <summary>
    /// Click controller on an entry's frame. It carries the player id to the scroll list.
    /// </summary>
    public class SelectedPlayers : UIController
    {
        public string id;
        keyEvents paramsTCI;
        private ScrollControllerSelectedPlayers scroll;

        public void Initial(ref IBuffer buffer, string id, ScrollControllerSelectedPlayers scroll)
        {
            this.id = id;
            this.scroll = scroll;
            // Registered with TypeChangeOutput.Click and no input key, so it reacts to clicks and
            // never to buffer data.
            base.Initial(ref buffer, TypeChangeInput.none, string.Empty, TypeChangeOutput.Click, keyEvents.none);
        }

        public override void OnClick()
        {
            // Sends only the id; the scroll controller decides what selecting it means.
            scroll.NotifyYouPress(id);
        }
    }

    public class SetValueCompas : UIController
    {
        /// <summary>
        /// True while the needle still has to move toward targetAngles. It is set by each matching
        /// message and cleared by Update when the needle arrives.
        /// </summary>
        private bool activeUpdate = false;
        private GameObject compasGO;
        private string id;
        private Vector3 targetAngles;

        public void Initial(ref IBuffer buffer, string id, GameObject compasGO)
        {
            base.Initial(ref buffer, TypeChangeInput.SetValueParameter, string.Empty, TypeChangeOutput.none, keyEvents.none);
            this.id = id;
            this.compasGO = compasGO;
            buffer.Subscribe(keyEvents.on_GamePlay_View_SetValueCompas, new MethodContainer((data) => { on_SetValueParams(data); }));
            activeUpdate = false;
        }

        /// <summary>
        /// Reads d2["value"]["Direction"] as "1" to "4" and chooses a z target of 0/360, 270,
        /// 180/-180 or 90. A missing key throws KeyNotFoundException, and a payload that is not a
        /// Dictionary gives null and then a NullReferenceException.
        /// </summary>
        private void on_SetValueParams(System.Object value)
        {
            Dictionary<string, object> d2 = value as Dictionary<string, object>;
            var _id = (string)d2["id"];
            if (_id == id)
            {
                Dictionary<string, string> d1 = d2["value"] as Dictionary<string, string>;
                switch (d1["Direction"])
                {
                    case "1":
                        // From exactly 270, aiming at 360 instead of 0 asks MoveTowards for a
                        // 90-degree rise. Update then snaps the needle to 0 past 355 and stops
                        // because the target is 360.
                        if (compasGO.transform.localEulerAngles == new Vector3(0f, 0f, 270f))
                        {
                            compasGO.transform.localEulerAngles = new Vector3(0f, 0f, -90f);
                            targetAngles = new Vector3(0f, 0f, 360f);
                        }
                        else
                            targetAngles = new Vector3(0f, 0f, 0f);
                        break;
                    case "2":
                        // Setting 0 to 355 makes the path to 270 an 85-degree move rather than
                        // 270. Also, 355 is not above 355, so Update's snap does not fire.
                        if (compasGO.transform.localEulerAngles.z == 0f)
                            compasGO.transform.localEulerAngles = new Vector3(0f, 0f, 355f);
                        targetAngles = new Vector3(0f, 0f, 270f);
                        break;
                    case "3":
                        if (compasGO.transform.localEulerAngles == new Vector3(0f, 0f, -90f))
                            targetAngles = new Vector3(0f, 0f, -180f);
                        else
                            targetAngles = new Vector3(0f, 0f, 180f);
                        break;
                    case "4":
                        if (compasGO.transform.localEulerAngles == new Vector3(0f, 0f, -180f))
                            compasGO.transform.localEulerAngles = new Vector3(0f, 0f, 180f);
                        targetAngles = new Vector3(0f, 0f, 90f);
                        break;
                    // An unknown direction keeps the previous target, but activeUpdate is still
                    // set, so the needle resumes toward it.
                    default:
                        break;
                }
                activeUpdate = true;
            }
        }

        /// <summary>
        /// The per-frame step moves at most 300 degrees per second (deltaTime × 300). The wrap
        /// check runs before the arrival check, so a 360 target ends as soon as the needle snaps to
        /// 0.
        /// </summary>
        public void Update()
        {
            if (activeUpdate)
            {
                if (compasGO.transform.localEulerAngles.z > 355f)
                {
                    compasGO.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
                    if (targetAngles == new Vector3(0f, 0f, 360f))
                    {
                        activeUpdate = false;
                        return;
                    }
                }
                if (compasGO.transform.localEulerAngles == targetAngles)
                {
                    activeUpdate = false;
                    return;
                }

                compasGO.transform.localEulerAngles = Vector3.MoveTowards(compasGO.transform.localEulerAngles, targetAngles, Time.deltaTime * 300);
                // A move landing exactly on 360 is stored as 0.
                if (compasGO.transform.localEulerAngles.z == 360f)
                    compasGO.transform.localEulerAngles = Vector3.zero;
            }
        }
    }

    public class SetValueRelativelyRangeFinder : UIController
    {
        private Text forward;
        private Text left;
        private Text right;
        private Text backward;
        private string id;

        public void Initial(ref IBuffer buffer, string id, Text forward, Text left, Text right, Text backward)
        {
            base.Initial(ref buffer, TypeChangeInput.SetValueParameter, string.Empty, TypeChangeOutput.none, keyEvents.none);
            this.id = id;
            this.forward = forward;
            this.left = left;
            this.right = right;
            this.backward = backward;
            buffer.Subscribe(keyEvents.on_GamePlay_View_SetValueRelativelyRangeFinder, new MethodContainer((data) => { on_SetValueParams(data); }));
        }

        /// <summary>
        /// Copies four named entries of d2["value"] into forward, left, right and backward in that
        /// order. Any missing key throws before the later texts are set.
        /// </summary>
        private void on_SetValueParams(System.Object value)
        {
            Dictionary<string, object> d2 = value as Dictionary<string, object>;
            var _id = (string)d2["id"];
            if (_id == id)
            {
                Dictionary<string, string> d1 = d2["value"] as Dictionary<string, string>;
                forward.text = d1["Впереди"];
                left.text = d1["Слева"];
                right.text = d1["Справа"];
                backward.text = d1["Сзади"];
            }
        }
    }

    public class SetTextController : UIController
    {
        private int id;

        public void Initial(ref IBuffer buffer, string defaultSTR, keyEvents paramsTCI = keyEvents.none)
        {
            base.Initial(ref buffer, TypeChangeInput.setText, string.Empty, TypeChangeOutput.none, keyEvents.none);
            buffer.Subscribe(paramsTCI, new MethodContainer(on_SetText));
            // Rich text is enabled so that markup in incoming strings is rendered rather than
            // shown as plain text.
            base.GetComponent<Text>().supportRichText = true;
            base.GetComponent<Text>().text = defaultSTR;
        }

        /// <summary>
        /// Метод используется для записи значений выделяемого элемента
        /// </summary>
        /// <param name="value"></param>
        private void on_SetText(System.Object value)
        {
            string stext = value as string;
            // Moving the object to the last sibling draws it above its siblings each time new text
            // arrives.
            transform.SetAsLastSibling();
            base.GetComponent<Text>().text = stext;
        }
    }

    public class SetValueParameter : UIController
    {
        string id;
        Image _img;

        public void Initial(ref IBuffer buffer, string id, keyEvents paramsTCI = keyEvents.none, Image image = null)
        {
            base.Initial(ref buffer, TypeChangeInput.SetValueParameter, string.Empty, TypeChangeOutput.none, keyEvents.none);
            this.id = id;
            _img = image;
            buffer.Subscribe(paramsTCI, new MethodContainer((data) => { on_SetValueParams(data); }));
        }

        /// <summary>
        /// Formats the label as " value/\nmax"; for example, value "75" and max "150" give " 75/"
        /// over "150" and a fill of 75/150 = 0.5. Both values must parse as int when an image is
        /// set, or int.Parse throws FormatException.
        /// </summary>
        private void on_SetValueParams(System.Object value)
        {
            Dictionary<string, object> d2 = value as Dictionary<string, object>;
            var _id = (string)d2["id"];
            if (_id == id)
            {
                var value_text = d2["value"] as string;
                var value_max = (string)d2["max"];
                GetComponent<Text>().text = string.Format(" {0}/\n{1}"
                    , value_text
                    , value_max);
                if (_img != null)
                {
                    int _value = int.Parse(value_text);
                    int _value_max = int.Parse(value_max);
                    // The cast makes this a float division, so a max of "0" gives infinity or NaN
                    // instead of a DivideByZeroException.
                    float fillAmount = (float)_value / _value_max;
                    _img.fillAmount = fillAmount;
                }

            }
        }
    }

    public class StatisticController : UIController
    {
        private GameObject quantText;
        private GameObject spenchEnergyText;

        /// <summary>
        /// Both labels start at "0". Each handler unboxes its payload with (int), so anything other
        /// than a boxed int throws InvalidCastException.
        /// </summary>
        public void Initial(ref IBuffer buffer, ref GameObject spenchEnergyText, ref GameObject quantText, keyEvents paramsTCOSpenchEnergy = keyEvents.none, keyEvents paramsTCOQuant = keyEvents.none)
        {
            base.Initial(ref buffer, TypeChangeInput.valueChangeINT, string.Empty, TypeChangeOutput.none, keyEvents.none);
            this.spenchEnergyText = spenchEnergyText;
            this.quantText = quantText;
            buffer.Subscribe(paramsTCOSpenchEnergy, new MethodContainer(on_UpdateSpentEnergy));
            buffer.Subscribe(paramsTCOQuant, new MethodContainer(on_UpdateQuant));

            spenchEnergyText.GetComponent<Text>().text = "0";
            quantText.GetComponent<Text>().text = "0";
        }

        private void on_UpdateSpentEnergy(System.Object value)
        {
            var txt = ((int)value).ToString();
            spenchEnergyText.GetComponent<Text>().text = txt;
        }

        private void on_UpdateQuant(System.Object value)
        {
            var txt = ((int)value).ToString();
            quantText.GetComponent<Text>().text = txt;
        }
    }
