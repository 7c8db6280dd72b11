namespace GalbeVia
{
	/// <summary>
	/// События телепорта (ключ "key" в on_Teleport_Event).
	/// </summary>
	public enum TeleportKeyEvents
	{
		on_SetDirectionTeleport
	}
}
