/*
 * Sensor that reports range readings in four directions relative to a robot's facing. The readings
 * are computed by SRangeFinder and broadcast to the game-play view.
 */
using System.Collections.Generic;

namespace GalbeVia
{
	/// <summary>
	/// Локальный дальномер: расстояния дальномера впереди, справа, сзади и слева от робота. Показания
	/// уходят и на панель игрока.
	/// </summary>
	public class SRelativelyRangeFinder : Sensor
	{
		private readonly Dictionary<string, string> Result = new Dictionary<string, string>();

		public void Update(ref Dictionary<string, TGameObject> ArrayObject, ref TMap Map, string Temp = "")
		{
			// Temp must be the robot's key in ArrayObject, or the lookup throws.
			TGameObject item = ArrayObject[Temp];
			Directions facing = (Directions)int.Parse(item.Properties["Direction"]);
			// The same dictionary is cleared and refilled on each call, so ShowResult and the sent
			// payload hold a live object that changes on the next Update.
			Result.Clear();
			Result.Add("Впереди", SRangeFinder.Distance(Map, item.CurPosition, facing).ToString());
			// Turns of 1, 2 and 3 give the right, back and left directions named by the keys.
			Result.Add("Справа", SRangeFinder.Distance(Map, item.CurPosition, SRangeFinder.Turn(facing, 1)).ToString());
			Result.Add("Сзади", SRangeFinder.Distance(Map, item.CurPosition, SRangeFinder.Turn(facing, 2)).ToString());
			Result.Add("Слева", SRangeFinder.Distance(Map, item.CurPosition, SRangeFinder.Turn(facing, 3)).ToString());

			Dictionary<string, object> strs = new Dictionary<string, object>
			{
				{ "id", item.IndexObject },
				{ "value", Result }
			};
			GamePlayState.bufferState.Notify(keyEvents.on_GamePlay_View_SetValueRelativelyRangeFinder, strs);
		}

		public Dictionary<string, string> ShowResult()
		{
			return Result;
		}
	}
}
