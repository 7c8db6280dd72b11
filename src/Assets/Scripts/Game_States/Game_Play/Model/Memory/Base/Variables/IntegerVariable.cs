namespace Assets.Scripts.Game_States.Game_Play.Model.Memory.Base.Variables
{
	/// <summary>
	/// Целочисленная переменная: итератор цикла for и переменные условий.
	/// </summary>
	public class IntegerVariable : Variable<int>
	{
		public IntegerVariable(string name, int value) : base(name, value)
		{
		}

		// Копия с тем же текущим и начальным значением (для нового состояния памяти).
		public IntegerVariable Clone()
		{
			return (IntegerVariable)MemberwiseClone();
		}

		public void Increment()
		{
			Value++;
		}

		public static bool operator <=(IntegerVariable a, IntegerVariable b)
		{
			return a.Value <= b.Value;
		}

		public static bool operator >=(IntegerVariable a, IntegerVariable b)
		{
			return a.Value >= b.Value;
		}
	}
}
