namespace GalbeVia
{
	/// <summary>
	/// Что стоит в ячейке функции: пусто, команда или конструкция.
	/// </summary>
	public enum TypeAdding
	{
		cellEmpty,
		cellCommand,
		cellConstruct
	}
}
