namespace GalbeVia
{
	/// <summary>
	/// Действие, которое переключатель передаёт связанному объекту (Action>TurnOn|Select|Use).
	/// </summary>
	public enum Actions
	{
		actNone,
		actTurnOn,
		actSelect,
		actUse
	}
}
