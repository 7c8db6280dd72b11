namespace GalbeVia
{
	/// <summary>
	/// ID конструкции в MemorySystem: 0 - for, 1 - while, 2 - if, 3 - if-часть if/else,
	/// 4 - else-часть.
	/// </summary>
	public enum TypeOfConstruction
	{
		Function = 0,
		While = 1,
		If = 2,
		Else = 3,
		CallFunction = 4
	}
}
