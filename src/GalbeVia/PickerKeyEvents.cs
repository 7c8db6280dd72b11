namespace GalbeVia
{
	/// <summary>
	/// События сборщика (ключ "key" в on_Picker_Event и запросы полосок).
	/// </summary>
	public enum PickerKeyEvents
	{
		none,
		on_ToIdle,
		on_Warning,
		on_WalkForward,
		on_WalkBack,
		on_WalkRight,
		on_WalkLeft,
		on_Teleport,
		on_Pick,
		on_Dying,
		on_ChangeValueEnergy,
		on_ChangeValueHP,
		on_ChangeValueCrystals
	}
}
