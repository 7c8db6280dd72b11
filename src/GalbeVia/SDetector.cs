using System.Collections.Generic;

namespace GalbeVia
{
	/// <summary>
	/// Сканер: ближайший видимый объект впереди, справа, сзади и слева от робота до первого куба или
	/// стены. Ключи "Впереди.объект" (код вида объекта, -1 - ничего) и "Впереди.расстояние_до" (в
	/// клетках, 0 - ничего). Скрытые объекты (IVisibility) видны, только когда сканер их обнаружил.
	/// </summary>
	public class SDetector : Sensor
	{
		private static readonly string[] sides = { "Впереди", "Справа", "Сзади", "Слева" };

		private readonly Dictionary<string, string> Result = new Dictionary<string, string>();

		public void Update(ref Dictionary<string, TGameObject> ArrayObject, ref TMap Map, string Temp = "")
		{
			Scan(ArrayObject[Temp], Map, ArrayObject, false);
		}

		public Dictionary<string, string> ShowResult()
		{
			return Result;
		}

		/// <summary>
		/// Обнаруживает скрытые объекты на линиях сканера и обновляет показания.
		/// </summary>
		public void ScanAndShowHiddenObjects(TPlayer player, TMap map, Dictionary<string, TGameObject> arrayObject)
		{
			Scan(player, map, arrayObject, true);
		}

		private void Scan(TGameObject player, TMap map, Dictionary<string, TGameObject> arrayObject, bool detect)
		{
			Directions facing = (Directions)int.Parse(player.Properties["Direction"]);
			Result.Clear();
			for (int side = 0; side < sides.Length; side++)
			{
				Directions direction = SRangeFinder.Turn(facing, side);
				Position from = player.CurPosition;
				int type = -1;
				int distance = 0;
				TCube cube;
				while (type == -1 && map.ToPositionCube(from).IsAccessExitTransition(direction)
					&& map.GoPosition(from, SRangeFinder.Step(direction), out cube)
					&& cube.CurrentRelief == Reliefs.rlfNone && cube.IsAccessTransition(direction))
				{
					distance++;
					from = cube.CurPosition;
					foreach (string name in cube.MasNamebject)
					{
						IVisibility hidden = arrayObject[name] as IVisibility;
						if (hidden != null && detect)
							hidden.Detect();
						if (type == -1 && (hidden == null || hidden.IsDetect()))
							type = (int)arrayObject[name].Type;
					}
				}
				Result.Add(sides[side] + ".объект", type.ToString());
				Result.Add(sides[side] + ".расстояние_до", (type == -1 ? 0 : distance).ToString());
			}
		}
	}
}
