/*
 * One enum covering both commands and control constructions, so a memory cell can hold either with
 * a single value type.
 */
namespace GalbeVia
{
	/// <summary>
	/// Элемент, выбранный для ячейки памяти: команда (те же номера, что в Commands) или
	/// конструкция (номер Constructions + 19).
	/// </summary>
	public enum CommandORConstruction
	{
		/// <summary>
		/// Command members copy their values from Commands, so a cast between the two enums keeps
		/// the command.
		/// </summary>
		cmdNone = Commands.cmdNone,
		cmdMoveForward = Commands.cmdMoveForward,
		cmdTurnLeft = Commands.cmdTurnLeft,
		cmdTurnRight = Commands.cmdTurnRight,
		cmdJump = Commands.cmdJump,
		cmdActivate = Commands.cmdActivate,
		cmdMoveLeft = Commands.cmdMoveLeft,
		cmdMoveRight = Commands.cmdMoveRight,
		cmdMoveBackward = Commands.cmdMoveBackward,
		cmdPick = Commands.cmdPick,
		cmdAttack = Commands.cmdAttack,
		cmdRecharge = Commands.cmdRecharge,
		cmdSelfRecharge = Commands.cmdSelfRecharge,
		cmdTurnTop = Commands.cmdTurnTop,
		cmdTurnBottom = Commands.cmdTurnBottom,
		cmdMoveTop = Commands.cmdMoveTop,
		cmdMoveBottom = Commands.cmdMoveBottom,
		cmdFunction = Commands.cmdFunction,
		cmdHack = Commands.cmdHack,
		/// <summary>
		/// Construction values are fixed literals from 19 to 23. C# allows duplicate enum values,
		/// so if any Commands value used here equalled one of them, two names would share that
		/// number.
		/// </summary>
		_for = 19,
		_while = 20,
		_if = 21,
		_ifElse = 22,
		_Function = 23,
		cmdRepair = Commands.cmdRepair,
		cmdReload = Commands.cmdReload,
		cmdShield = Commands.cmdShield,
		cmdScan = Commands.cmdScan,
		cmdPlus = Commands.cmdPlus,
		cmdNothing = Commands.cmdNothing,
		cmdStop = Commands.cmdStop,
		cmdHalt = Commands.cmdHalt
	}
}
