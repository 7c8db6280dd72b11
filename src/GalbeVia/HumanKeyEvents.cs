namespace GalbeVia
{
	/// <summary>
	/// События человека и робота (ключ "key" в on_Human_Event и запросы полосок HP и энергии).
	/// </summary>
	public enum HumanKeyEvents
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
		on_Scan
	}
}
