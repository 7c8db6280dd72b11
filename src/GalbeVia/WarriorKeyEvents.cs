namespace GalbeVia
{
	/// <summary>
	/// События воина (ключ "key" в on_Warrior_Event и запросы полосок HP, энергии и патронов).
	/// </summary>
	public enum WarriorKeyEvents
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
		on_Attack,
		on_Reload,
		on_ChangeValueAmmo
	}
}
