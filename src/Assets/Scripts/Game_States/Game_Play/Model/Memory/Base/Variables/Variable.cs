/*
 * Keeps a named value with a separate starting value, so Reset restores the constructor value or
 * the one last given to OverrideInitialValue.
 */
namespace Assets.Scripts.Game_States.Game_Play.Model.Memory.Base.Variables
{
	/// <summary>
	/// Именованное значение программы робота. Reset возвращает начальное значение.
	/// </summary>
	public class Variable<T>
	{
		public string Name { get; private set; }

		public T Value { get; set; }

		protected T InitialValue;

		public Variable(string name, T value)
		{
			Name = name;
			Value = value;
			InitialValue = value;
		}

		/// <summary>
		/// Changes only what Reset restores; the current Value stays until Reset is called.
		/// </summary>
		public void OverrideInitialValue(T value)
		{
			InitialValue = value;
		}

		public void Reset()
		{
			Value = InitialValue;
		}
	}
}
