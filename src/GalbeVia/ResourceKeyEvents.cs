namespace GalbeVia
{
	/// <summary>
	/// События кристаллов (ключ "key" в on_Resource_Event).
	/// </summary>
	public enum ResourceKeyEvents
	{
		on_Pick
	}
}
