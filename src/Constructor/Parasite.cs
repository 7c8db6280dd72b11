/*
 * Builds a parasite object for the level constructor from the "Lamp" prefab, with one on/off
 * setting shown as particle colour. The factory spawns the prefab under a wrapper and sets
 * defaults with InitialDictionary, then applies a saved TLamp through Initial when one is given.
 * GetObject writes Name and Active back as strings, and GetCloneObject passes through that model
 * to make a copy.
 */
using GalbeVia;
using System.Collections.Generic;
using UnityEngine;

namespace Constructor
{
    public class Parasite : ConstructObject
    {
        public bool activeParasite = true;

        /// <summary>
        /// The component goes on the prefab instance; mainObject holds the empty wrapper, and a
        /// model, if given, replaces the generated name and the active state.
        /// </summary>
        public static Parasite Initial(
            GameObject parent,
            Vector3 StartPosition,
            TLamp model = null)
        {
            GameObject newObject = new GameObject();
            Quaternion quaternion = Quaternion.Euler(0, 0, 0);
            GameObject lamp = Instantiate(Resources.Load("Lamp"), StartPosition, quaternion) as GameObject;
            lamp.transform.SetParent(newObject.transform);
            // Lowers the visible model a quarter unit inside the wrapper.
            lamp.transform.localPosition = new Vector3(0, -0.25f, 0);

            Parasite component = lamp.AddComponent<Parasite>();
            component.mainObject = newObject;

            component.offsetX = 0;
            component.offsetY = 0;
            component.offsetZ = 0;

            component.typeObject = MainControllerConstructor.TypeObject.parasite;

            component.SetPosition(StartPosition);
            component.nameObject = component.GetNewName("paras");
            component.SetActiveParasite(true);

            component.InitialDictionary();
            if (model != null) component.Initial(model);

            return component;
        }

        public override void DestroyConstructObject()
        {
            base.DestroyConstructObject();
        }

        /// <summary>
        /// Blue marks active, red marks inactive; the prefab needs a child named "ErekiBall" with a
        /// ParticleSystem, or Find gives null and this throws.
        /// </summary>
        public void SetActiveParasite(bool value)
        {
            activeParasite = value;
            Color col;
            if (!activeParasite) col = Color.red;
            else col = Color.blue;
            transform.Find("ErekiBall").GetComponent<ParticleSystem>().startColor = col;
        }

        public override TGameObject GetObject()
        {
            TLamp result = new TLamp();
            result.Name = nameObject;
            result.StartPosition = new Position(
                    (int)(position.x - 0.5f),
                    (int)(position.y - 0.5f),
                    (int)(position.z - 0.5f));
            // Active is stored as "1" or "0", the format Initial reads back.
            result.StartProperties = new Dictionary<string, string> {
                { "Name", nameObject },
                { "Active", activeParasite == false ? "0" : "1" }
            };

            return result;
        }

        /// <summary>
        /// A missing Active key means active; any stored value other than "1" means inactive.
        /// Position uses the +0.5 cell-centre shift, the inverse of GetObject.
        /// </summary>
        public void Initial(TLamp model)
        {
            typeObject = MainControllerConstructor.TypeObject.parasite;
            nameObject = model.Name;
            if (model.StartProperties.ContainsKey("Active"))
                activeParasite = model.StartProperties["Active"] == "1";
            else activeParasite = true;

            SetPosition(new Vector3(
                    model.StartPosition.x + 0.5f,
                    model.StartPosition.y + 0.5f,
                    model.StartPosition.z + 0.5f));

            array = new List<ElementDictionary>();
            ElementDictionary active = new ElementDictionary
            {
                key = "Active",
                typeElement = MainControllerConstructor.TypeElement.Toggle,
                IsOn = activeParasite,
                keyToggle = "Active",
                nameToggle = "Активен / Не активен",
                keyCode = KeyCode.Alpha1
            };
            active.OnChange += Activate_OnChange;
            array.Add(active);
            // Calling the handler directly applies the loaded state to the particle colour
            // straight away.
            Activate_OnChange(activeParasite);
        }

        public void InitialDictionary()
        {
            array = new List<ElementDictionary>();
            ElementDictionary active = new ElementDictionary
            {
                key = "Active",
                typeElement = MainControllerConstructor.TypeElement.Toggle,
                IsOn = true,
                keyToggle = "Active",
                nameToggle = "Активен / Не активен",
                keyCode = KeyCode.Alpha1
            };
            active.OnChange += Activate_OnChange;
            array.Add(active);
            Activate_OnChange(true);
        }

        /// <summary>
        /// Unboxes the toggle value, so anything other than a boxed bool throws
        /// InvalidCastException.
        /// </summary>
        void Activate_OnChange(object value)
        {
            activeParasite = (bool)value;
            SetActiveParasite(activeParasite);
        }

        /// <summary>
        /// The clone keeps the name plus "Clone" and the same active state, and sits at the same
        /// position.
        /// </summary>
        public override ConstructObject GetCloneObject(GameObject parent)
        {
            TLamp model = GetObject() as TLamp;
            model.Name += "Clone";
            Parasite result = Initial(parent, GetPosition, model);
            return result;
        }
    }
}
