namespace GalbeVia
{
	/// <summary>
	/// События турели (ключ "key" в on_Turret_Event).
	/// </summary>
	public enum TurretKeyEvents
	{
		none,
		on_Attack,
		on_TurnLeft,
		on_TurnRight
	}
}
