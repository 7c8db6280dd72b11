/*
 * Builds and edits a turret placed in the constructor scene, and converts it to and from a TTurret
 * model. Static Initial creates a wrapper object that holds the loaded Turret prefab. It fills the
 * editable property list in array with defaults, then rebuilds that list from a model when one is
 * given. Edits reach the turret through OnChange handlers: a name change renames it and a
 * direction change rotates the wrapper. GetObject reads the list back through ToDictionary into a
 * model, and GetCloneObject feeds that model into Initial to make a copy.
 */
namespace Constructor
{
	using System.Collections.Generic;
	using UnityEngine;
	using UnityEngine.UI;
	using GalbeVia;
	using UnityEngine.EventSystems;

	public class Turret : ConstructObject
	{
		/// <summary>
		/// Updated by SetRotationHuman, but the saved direction comes from the Direction entry's
		/// dropdown index, not from this field.
		/// </summary>
		public Directions direction = Directions.dirEast;
		/// <summary>
		/// The HP and Charge values written to the model are read from the array entries, not from
		/// these fields.
		/// </summary>
		public int HP = 100;
		public int Charge = 100;
		public bool moveForward = true;
		public bool turnLeft = true;
		public bool turnRight = true;
		public bool jump = true;
		public bool activate = true;
		public bool _function = true;
		public bool _for = true;
		public bool _while = true;
		public bool _if = true;
		public bool _ifElse = true;
		public int countCellMemory = 10;

		public Turret()
		{
		}
		public static Turret Initial(GameObject parent, Vector3 StartPosition, TTurret model = null)
		{
			// This empty parent becomes mainObject, so rotation turns the wrapper while the prefab
			// child keeps its half-unit downward local offset.
			GameObject human = new GameObject();
			human.transform.SetParent(parent != null ? parent.transform : null);
			Quaternion rotation = Quaternion.Euler(0, 0, 0);

			GameObject type = Instantiate(Resources.Load("Turret"), StartPosition, rotation) as GameObject;
			type.transform.SetParent(human.transform);
			type.transform.localPosition = new Vector3(0, -0.5f, 0);
			// The Turret component goes on the prefab instance, not on the wrapper.
			Turret newTurret = type.AddComponent<Turret>();

			newTurret.mainObject = human;
			newTurret.offsetX = 0;
			newTurret.offsetY = 0;
			newTurret.offsetZ = 0;

			newTurret.typeObject = MainControllerConstructor.TypeObject.turret;
			newTurret.nameObject = newTurret.GetNewName("turret");
			newTurret.SetName(newTurret.nameObject);

			newTurret.SetPosition(StartPosition);

			// Defaults are always built first; a given model then rebuilds the whole list and
			// moves the turret to the model's position.
			newTurret.InitialDictionary();
			if (model != null)
				newTurret.Initial(model);

			return newTurret;
		}

		public override void DestroyConstructObject()
		{

			base.DestroyConstructObject();
		}

		/// <summary>
		/// ротация для человека
		/// </summary>
		public void SetRotationHuman(int value)
		{
			int angle = 0;

			// The raw value is cast straight to Directions, so the dropdown index is read in the
			// enum's order.
			direction = (Directions)value;

			// Any value that matches none of the four cases leaves angle at 0, the same rotation
			// as east.
			switch (direction)
			{
				case Directions.dirNorth: angle = -90; break;
				case Directions.dirEast: angle = 0; break;
				case Directions.dirSouth: angle = 90; break;
				case Directions.dirWest: angle = 180; break;
			}

			mainObject.transform.eulerAngles = new Vector3(0, angle, 0);
		}

		/// <summary>
		/// Получить объект TGameObject
		/// </summary>
		public override TGameObject GetObject()
		{
			TTurret newModel = new TTurret();
			// The IsControl toggle's state is saved with the turret.
			newModel.isControl = array.Find(element => element.key == "IsControl").IsOn;
			foreach (ConstructObject.ElementDictionary element in array)
			{
				if (element.key == "Name")
				{
					newModel.Name = element.Value;
					break;
				}
			}

			// Cell coordinates drop the half-unit offset that Initial adds back: x 3.5 gives 3
			// here and 3.5 again on load.
			newModel.StartPosition = new GalbeVia.Position((int)(position.x - 0.5f), (int)(position.y - 0.5f), (int)(position.z - 0.5f));
			newModel.StartProperties = ToDictionary();

			return newModel;
		}

		/// <summary>
		/// Инициализировать словарь пустыми значениями
		/// </summary>
		public void InitialDictionary()
		{
			array = new List<ConstructObject.ElementDictionary>();
			array.Add(new ConstructObject.ElementDictionary()
			{
				key = "IsControl",
				typeElement = MainControllerConstructor.TypeElement.Toggle,
				IsOn = false,
				keyToggle = "0",
				nameToggle = "IsControl"
			});

			ConstructObject.ElementDictionary element = new ConstructObject.ElementDictionary()
			{
				key = "Name",
				typeElement = MainControllerConstructor.TypeElement.InputField,
				Value = nameObject,
				keyCode = KeyCode.Alpha1,
			};
			// Subscribing lets edits in the property field rename the object.
			element.OnChange += Name_OnChange;
			array.Add(element);
			SetName(nameObject);

			element = new ConstructObject.ElementDictionary()
			{
				key = "Direction",
				typeElement = MainControllerConstructor.TypeElement.DropDown,
				values = new List<string> { "none", "Север", "Восток", "Юг", "Запад" },
				IndexValue = 2,
				keyCode = KeyCode.Alpha2
			};
			element.OnChange += Direct_OnChange;
			array.Add(element);
			// Applies the default index 2 at once, so the wrapper's rotation matches the
			// dropdown's starting value.
			Direct_OnChange(2);

			array.Add(new ConstructObject.ElementDictionary()
			{
				key = "HP",
				typeElement = MainControllerConstructor.TypeElement.InputField,
				Value = "100",
				keyCode = KeyCode.Alpha3
			});

			array.Add(new ConstructObject.ElementDictionary()
			{
				key = "Charge",
				typeElement = MainControllerConstructor.TypeElement.InputField,
				Value = "100",
				keyCode = KeyCode.Alpha4
			});

			array.Add(new ConstructObject.ElementDictionary()
			{
				key = "Program",
				typeElement = MainControllerConstructor.TypeElement.InputField,
				Value = "0(10,$0)",
				keyCode = KeyCode.Alpha5
			});

			array.Add(new ConstructObject.ElementDictionary()
			{
				key = "PowerAttack",
				typeElement = MainControllerConstructor.TypeElement.InputField,
				Value = "10",
				keyCode = KeyCode.Alpha6	
			});
		}

		/// <summary>
		/// Изменился атрибут имя
		/// </summary>
		private void Name_OnChange(object value)
		{
			// The as cast yields null for a non-string value.
			nameObject = value as string;
			SetName(value as string);
		}

		/// <summary>
		/// Изменился атрибут Направление
		/// </summary>
		private void Direct_OnChange(object value)
		{
			// Unboxing throws unless the value is a boxed int.
			SetRotationHuman((int)value);
		}


		/// <summary>
		/// Получить Словарь
		/// </summary>
		private Dictionary<string, string> ToDictionary()
		{
			Dictionary<string, string> newDictionary = new Dictionary<string, string>();

			foreach (ConstructObject.ElementDictionary element in array)
			{
				switch (element.key)
				{
					case "Name":
						newDictionary.Add(element.key, element.Value);
						break;
					case "HP":
						newDictionary.Add(element.key, element.Value);
						// The starting value doubles as the maximum, so HP 100 saves both HP and
						// MaxHP as 100.
						newDictionary.Add("MaxHP", element.Value);
						break;
					case "Charge":
						newDictionary.Add(element.key, element.Value);
						newDictionary.Add("MaxCharge", element.Value);
						break;
					case "Direction":
						// Stored as the index text, which Initial reads back with int.Parse.
						newDictionary.Add(element.key, element.IndexValue.ToString());
						break;
					case "Program":
						newDictionary.Add(element.key, element.Value);
						break;
					case "PowerAttack":
						newDictionary.Add(element.key, element.Value);
						break;
				}
				// These fixed entries are set through the indexer, so writing them again on each
				// pass overwrites them instead of throwing a duplicate-key error.
				newDictionary["CommandEnergyCosts"] = "1=0,2=0,3=0,10=0,4=0";
				newDictionary["AccessCommands"] = "1,2,3,10,4";
			}
			return newDictionary;
		}

		/// <summary>
		/// Инициализация по модели
		/// </summary>
		public void Initial(TTurret model)
		{
			typeObject = MainControllerConstructor.TypeObject.turret;
			// Replaces the defaults. The dictionary indexer throws KeyNotFoundException if
			// StartProperties lacks Direction, HP, Charge, Program or PowerAttack.
			array = new List<ConstructObject.ElementDictionary>();

			array.Add(new ConstructObject.ElementDictionary()
			{
				key = "IsControl",
				typeElement = MainControllerConstructor.TypeElement.Toggle,
				IsOn = model.isControl,
				keyToggle = "0",
				nameToggle = "IsControl"
			});

			ConstructObject.ElementDictionary element = new ConstructObject.ElementDictionary()
			{
				key = "Name",
				typeElement = MainControllerConstructor.TypeElement.InputField,
				Value = model.Name,
				keyCode = KeyCode.Alpha1
			};
			element.OnChange += Name_OnChange;
			array.Add(element);
			SetName(model.Name);

			element = new ConstructObject.ElementDictionary()
			{
				key = "Direction",
				typeElement = MainControllerConstructor.TypeElement.DropDown,
				values = new List<string> { "none", "Север", "Восток", "Юг", "Запад" },
				IndexValue = int.Parse(model.StartProperties["Direction"]),
				keyCode = KeyCode.Alpha2
			};
			element.OnChange += Direct_OnChange;
			array.Add(element);
			// Rotates the wrapper to the loaded direction, since setting IndexValue alone does not
			// raise OnChange here.
			Direct_OnChange(element.IndexValue);

			array.Add(new ConstructObject.ElementDictionary()
			{
				key = "HP",
				typeElement = MainControllerConstructor.TypeElement.InputField,
				Value = model.StartProperties["HP"],
				keyCode = KeyCode.Alpha3
			});

			array.Add(new ConstructObject.ElementDictionary()
			{
				key = "Charge",
				typeElement = MainControllerConstructor.TypeElement.InputField,
				Value = model.StartProperties["Charge"],
				keyCode = KeyCode.Alpha4
			});

			array.Add(new ConstructObject.ElementDictionary()
			{
				key = "Program",
				typeElement = MainControllerConstructor.TypeElement.InputField,
				Value = model.StartProperties["Program"],
				keyCode = KeyCode.Alpha6
			});

			array.Add(new ConstructObject.ElementDictionary()
			{
				key = "PowerAttack",
				typeElement = MainControllerConstructor.TypeElement.InputField,
				Value = model.StartProperties["PowerAttack"],
				keyCode = KeyCode.Alpha7
			});

			// Adds back the half unit removed in GetObject, so cell 3 places the turret at 3.5.
			SetPosition(new Vector3(model.StartPosition.x + 0.5f, model.StartPosition.y + 0.5f, model.StartPosition.z + 0.5f));
		}


		/// <summary>
		/// Проверка заполнения всех 
		/// </summary>
		public override bool IsFull()
		{
			bool okey = true;
			List<string> errors = new List<string>();
			// The single-pass loop lets each break skip the remaining checks, so at most one error
			// is reported: with HP 'abc', the Charge value is never checked.
			for (int i = 0; i < 1; i++)
			{
				// Only an exactly empty name fails; a name made of whitespace passes.
				if (nameObject == string.Empty)
				{
					okey = false;
					errors.Add("Human: Имя не указано");
					break;
				}

				// GetElement reads the current text of the HP entry; text that int.TryParse
				// rejects, such as '12a', fails the check.
				if (!int.TryParse(GetElement("HP").Value, out int value))
				{
					okey = false;
					errors.Add(nameObject + ": HP не коректно");
					break;
				}

				if (!int.TryParse(GetElement("Charge").Value, out value))
				{
					okey = false;
					errors.Add(nameObject + ": Charge не коректно");
					break;
				}
			}

			if (!okey)
			{
				foreach (var item in errors)
				{
					// Errors go to the shared constructor error display, and the caller only
					// receives false.
					MainControllerConstructor.AddErrorText(item);
				}
			}

			return okey;
		}

		/// <summary>
		/// Получить клонированный объект
		/// </summary>
		public override ConstructObject GetCloneObject(GameObject parent)
		{
			TTurret model = GetObject() as TTurret;
			// A name 'A' becomes 'AClone'; the clone gets the same position and properties under
			// the given parent.
			model.Name += "Clone";
			// Going through static Initial gives the clone its own wrapper, prefab instance and
			// rebuilt property list, with handlers bound to the new object.
			Turret clone = Turret.Initial(parent, GetPosition, model);
			return clone;
		}
	}
}
