namespace GalbeVia
{
	/// <summary>
	/// События энергобота (ключ "key" в on_EnergyBot_Event и запросы полосок).
	/// </summary>
	public enum EnergyBotKeyEvents
	{
		none,
		on_Walk,
		on_TurnRight,
		on_TurnLeft,
		on_ToIdle,
		on_Warning,
		on_Teleport,
		on_Dying,
		on_Recharge,
		on_SelfRecharge,
		on_PullArmDown,
		on_ChangeValueCharge,
		on_ChangeValueHP,
		on_ChangeValueEnergy
	}
}
