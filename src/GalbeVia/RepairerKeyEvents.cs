namespace GalbeVia
{
	/// <summary>
	/// События ремонтника (ключ "key" в on_Repairer_Event и запросы полосок).
	/// </summary>
	public enum RepairerKeyEvents
	{
		on_ToIdle,
		on_Warning,
		on_Start,
		on_Completed,
		on_Damage,
		on_Walk,
		on_TurnRight,
		on_TurnLeft,
		on_JumpUp,
		on_JumpDown,
		on_Dying,
		on_PullArmDown,
		on_Teleport,
		on_ChangeValueEnergy,
		on_ChangeValueHP,
		on_Repair,
		on_ChangeValueRepairs
	}
}
