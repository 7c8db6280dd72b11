/*
 * Base for cells that steer control flow instead of giving commands: each knows its own index and
 * the size of the body after it, and the abstract methods let a caller ask where to go next,
 * whether the body has ended and whether to pop. Translation turns a postfix condition into
 * numbers before LogPoliz evaluates it.
 */
using Assets.Scripts.Game_States.Game_Play.Model.Memory.Base;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace GalbeVia
{
	public abstract class NoQuantCell : Cell
	{
		public bool Active;
		/// <summary>
		/// Body size, grown by one per IncCapacity; subclasses choose its start value.
		/// </summary>
		protected int Capacity;
		/// <summary>
		/// Pop flag set by subclasses in IsEndBody or IsJump and consumed by their IsPoP.
		/// </summary>
		protected bool PopValue;

		public VariableStorage Storage { get; set; }

		public abstract int Run(ref List<Cell> ArrayCell, bool flag = true, Dictionary<string, TGameObject> arraysObject = null);

		public abstract int GetIndexEndBody(ref List<Cell> ArrayCell, Dictionary<string, TGameObject> arraysObject = null);

		public abstract bool IsJump();

		public abstract bool IsPoP();

		public abstract bool IsEndBody(int CurrentIndexCarrier);

		public abstract void IncParams();

		protected void IncCapacity()
		{
			Capacity++;
		}

		public int GetCapacity()
		{
			return Capacity;
		}

		public virtual bool IsCondition()
		{
			return false;
		}

		public virtual void UpdateDetector(Dictionary<string, TGameObject> arraysObject)
		{
		}

		public virtual void ResetCell()
		{
		}

		protected string Translation(string input, Dictionary<string, TGameObject> arrayObjects)
		{
			string text = string.Empty;
			string[] array = input.Split(' ');
			string[] array2 = null;
			int num = 0;
			string[] array3 = array;
			foreach (string text2 in array3)
			{
				// Empty pieces from doubled or trailing spaces are dropped but still advance num,
				// which keeps num aligned with the split array.
				if (text2 == string.Empty)
				{
					num++;
					continue;
				}
				// A dotted token that is not a number, such as "obj.sensor.key", names an object,
				// a sensor and optionally a result key; "1.5" parses with the invariant culture
				// and is left alone.
				if (text2.IndexOf('.') != -1 && !double.TryParse(text2, NumberStyles.Float, CultureInfo.InvariantCulture, out _))
				{
					array2 = text2.Split(".".ToCharArray(), 3);
					Dictionary<string, string> arrayResult = null;
					TPlayer tPlayer = arrayObjects[array2[0]] as TPlayer;
					TypeSensors typeSensors = STRtoTypeSensors(array2[1]);
					if (typeSensors != TypeSensors.SNone)
					{
						arrayResult = tPlayer.ListSensors[typeSensors].ShowResult();
					}
					if (array2.Length > 2)
					{
						array[num] = arrayResult[array2[2]];
					}
					else
					{
						// With only two parts the sensor name doubles as the key into its results.
						array[num] = arrayResult[array2[1]];
					}
				}
				else if (Storage.Contains(text2))
				{
					// Stored variables are replaced by their current value.
					array[num] = Storage.GetVariable(text2).Value.ToString();
				}
				else
				{
					// A few fixed words become fixed numeric codes; any other token is copied
					// unchanged.
					string typeCode = "-1";
					switch (text2)
					{
						case "Мина":
							typeCode = "11";
							array[num] = typeCode;
							break;
						case "Барьер":
							typeCode = "3";
							array[num] = typeCode;
							break;
						case "Телепорт":
							typeCode = "0";
							array[num] = typeCode;
							break;
						case "Переключатель":
							typeCode = "1";
							array[num] = typeCode;
							break;
						case "Паразит":
							typeCode = "10";
							array[num] = typeCode;
							break;
						case "Кристаллы":
							typeCode = "2";
							array[num] = typeCode;
							break;
						case "Сборщик":
							typeCode = "6";
							array[num] = typeCode;
							break;
					}
				}
				text = text + array[num] + " ";
				num++;
			}
			return text;
		}

		private TypeSensors STRtoTypeSensors(string target)
		{
			// Matching is case-insensitive over names and aliases; an unknown name gives SNone.
			target = target.ToLower();
			TypeSensors result = TypeSensors.SNone;
			switch (target)
			{
				case "compas":
					result = TypeSensors.SCompas;
					break;
				case "rangefinder":
				case "ra":
				case "дальномер":
					result = TypeSensors.SRangeFinder;
					break;
				case "rrangefinder":
				case "rr":
				case "локальный_дальномер":
					result = TypeSensors.SRelativelyRangeFinder;
					break;
				case "здоровье":
					result = TypeSensors.SAtributeHealth;
					break;
				case "заряд":
					result = TypeSensors.SAtributeEnergy;
					break;
				case "pick":
					result = TypeSensors.SAtributePick;
					break;
				case "сканер":
					result = TypeSensors.SDetector;
					break;
			}
			return result;
		}
	}
}
