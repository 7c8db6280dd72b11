namespace MemorySystem
{
	/// <summary>
	/// ID ячейки-конструкции (ICell.ID), как его даёт Memory: 0 - for, 1 - while, 2 - if,
	/// 3 - if-часть if/else, 4 - else-часть.
	/// </summary>
	public enum CellID
	{
		inFor = 0,
		inWhile = 1,
		when = 2,
		del = 3,
		withElse = 4
	}
}
