namespace GalbeVia
{
	/// <summary>
	/// Конструкции программы; номера приходят из AC> уровня и из UIMemoryController.
	/// </summary>
	public enum Constructions
	{
		_for = 0,
		_while = 1,
		_if = 2,
		_ifElse = 3,
		_Function = 4
	}
}
