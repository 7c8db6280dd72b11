namespace GalbeVia
{
	/// <summary>
	/// Рельеф клетки; номер приходит из текста уровня (r:1 - куб). rlfAbsent, rlfDefault и
	/// rlfEmpty - другие имена пустой клетки rlfNone, по которой ходят роботы.
	/// </summary>
	public enum Reliefs
	{
		rlfNone = 0,
		rlfAbsent = rlfNone,
		rlfDefault = rlfNone,
		rlfEmpty = rlfNone,
		rlfCube = 1,
		rlfPrimitive = 2,
		rlfPlane = 3
	}
}
