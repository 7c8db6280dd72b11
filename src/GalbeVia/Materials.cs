namespace GalbeVia
{
	/// <summary>
	/// Материал куба; номер приходит из текста уровня (m:).
	/// </summary>
	public enum Materials
	{
		matMetalBlueCorner = 0
	}
}
