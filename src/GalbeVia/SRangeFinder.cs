using System.Collections.Generic;

namespace GalbeVia
{
	/// <summary>
	/// Дальномер: сколько свободных клеток до куба, стены или края карты на север, восток, юг и запад.
	/// </summary>
	public class SRangeFinder : Sensor
	{
		private readonly Dictionary<string, string> Result = new Dictionary<string, string>();

		public void Update(ref Dictionary<string, TGameObject> ArrayObject, ref TMap Map, string Temp = "")
		{
			Position position = ArrayObject[Temp].CurPosition;
			Result.Clear();
			Result.Add("Север", Distance(Map, position, Directions.dirNorth).ToString());
			Result.Add("Восток", Distance(Map, position, Directions.dirEast).ToString());
			Result.Add("Юг", Distance(Map, position, Directions.dirSouth).ToString());
			Result.Add("Запад", Distance(Map, position, Directions.dirWest).ToString());
		}

		public Dictionary<string, string> ShowResult()
		{
			return Result;
		}

		/// <summary>
		/// Число пустых клеток подряд от from в сторону direction.
		/// </summary>
		public static int Distance(TMap map, Position from, Directions direction)
		{
			int distance = 0;
			TCube cube;
			while (map.ToPositionCube(from).IsAccessExitTransition(direction)
				&& map.GoPosition(from, Step(direction), out cube)
				&& cube.CurrentRelief == Reliefs.rlfNone && cube.IsAccessTransition(direction))
			{
				distance++;
				from = cube.CurPosition;
			}
			return distance;
		}

		/// <summary>
		/// Шаг по карте в сторону света (север - cmdMoveForward, как у роботов).
		/// </summary>
		public static Commands Step(Directions direction)
		{
			switch (direction)
			{
				case Directions.dirEast: return Commands.cmdMoveRight;
				case Directions.dirSouth: return Commands.cmdMoveBackward;
				case Directions.dirWest: return Commands.cmdMoveLeft;
				default: return Commands.cmdMoveForward;
			}
		}

		/// <summary>
		/// Сторона света после turns поворотов направо от facing (1 - направо, 2 - назад, 3 - налево).
		/// </summary>
		public static Directions Turn(Directions facing, int turns)
		{
			return (Directions)(((int)facing - 1 + turns) % 4 + 1);
		}
	}
}
