namespace GalbeVia
{
	/// <summary>
	/// Команды робота. Номер команды - имя её спрайта, число в строке программы, в AccessCommands
	/// и CommandEnergyCosts уровня; 19-23 заняты конструкциями (CommandORConstruction).
	/// </summary>
	public enum Commands
	{
		cmdNone = 0,
		cmdMoveForward = 1,
		cmdTurnLeft = 2,
		cmdTurnRight = 3,
		cmdJump = 4,
		cmdActivate = 5,
		cmdMoveLeft = 6,
		cmdMoveRight = 7,
		cmdMoveBackward = 8,
		cmdPick = 9,
		cmdAttack = 10,
		cmdRecharge = 11,
		cmdSelfRecharge = 12,
		cmdTurnTop = 13,
		cmdTurnBottom = 14,
		cmdMoveTop = 15,
		cmdMoveBottom = 16,
		cmdFunction = 17,
		cmdHack = 18,
		cmdRepair = 24,
		cmdReload = 25,
		cmdShield = 26,
		cmdScan = 27,
		cmdPlus = 28,
		cmdNothing = 29,
		cmdStop = 30,
		cmdHalt = 31
	}
}
