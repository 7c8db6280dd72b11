namespace GalbeVia
{
	/// <summary>
	/// События паразита (лампы; ключ "key" в on_Parasite_Event).
	/// </summary>
	public enum PararsiteKeyEvents
	{
		on_SetActive
	}
}
