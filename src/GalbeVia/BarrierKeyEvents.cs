namespace GalbeVia
{
	/// <summary>
	/// События барьера (ключ "key" в on_Barrier_Event).
	/// </summary>
	public enum BarrierKeyEvents
	{
		on_SetActive
	}
}
