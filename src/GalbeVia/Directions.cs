namespace GalbeVia
{
	/// <summary>
	/// Направление. Север, восток, юг и запад идут подряд (повороты меняют значение на единицу),
	/// 0 - "нет направления" (свойство Direction уровня, компас показывает 1-4).
	/// </summary>
	public enum Directions
	{
		dirNull = 0,
		dirNorth = 1,
		dirEast = 2,
		dirSouth = 3,
		dirWest = 4,
		dirTop = 5,
		dirBottom = 6
	}
}
