namespace GalbeVia
{
	/// <summary>
	/// Фон уровня; номер приходит из текста уровня (SB>).
	/// </summary>
	public enum SkyBoxs
	{
		skySaturnStyle = 0
	}
}
