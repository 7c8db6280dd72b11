namespace GalbeVia
{
	/// <summary>
	/// События мины (ключ "key" в on_Trap_Event).
	/// </summary>
	public enum TrapKeyEvents
	{
		on_SetPosition,
		on_SetVisible,
		on_Explode
	}
}
