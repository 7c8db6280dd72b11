namespace GalbeVia
{
	/// <summary>
	/// События защитника (ключ "key" в on_Defender_Event и запросы полосок).
	/// </summary>
	public enum DefenderKeyEvents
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
		on_ActivateShield,
		on_DeactivateShield,
		on_ChangeValueShield
	}
}
