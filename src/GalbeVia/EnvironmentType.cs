namespace GalbeVia
{
	/// <summary>
	/// Окружение уровня: по нему ViewLevel выбирает ассет Environment (ландшафт и освещение).
	/// </summary>
	public enum EnvironmentType
	{
		Default
	}
}
