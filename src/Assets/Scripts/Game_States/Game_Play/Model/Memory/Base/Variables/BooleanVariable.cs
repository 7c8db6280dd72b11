/*
 * Wraps a bool in the Variable base so game-memory booleans can be compared and combined directly.
 * Comparing two BooleanVariables gives a new BooleanVariable, while comparing with a plain bool or
 * applying & and | gives a plain bool.
 */
using JetBrains.Annotations;

namespace Assets.Scripts.Game_States.Game_Play.Model.Memory.Base.Variables
{
	[UsedImplicitly]
	public class BooleanVariable:Variable<bool>
	{
		public BooleanVariable(string name, bool value) : base(name, value)
		{
		}

		/// <summary>
		/// The result is a fresh BooleanVariable that is always named "newBool", so callers get a
		/// variable back rather than a bool.
		/// </summary>
		public static BooleanVariable operator ==(BooleanVariable a, BooleanVariable b)
		{
			return new BooleanVariable("newBool",a.Value == b.Value);
		}

		public static BooleanVariable operator !=(BooleanVariable a, BooleanVariable b)
		{
			return new BooleanVariable("newBool",a.Value != b.Value);
		}

		public static bool operator ==(BooleanVariable a, bool b)
		{
			return a.Value == b;
		}

		public static bool operator !=(BooleanVariable a, bool b)
		{
			return a.Value != b;
		}

		public static bool operator ==(bool a, BooleanVariable b)
		{
			return a == b.Value;
		}

		public static bool operator !=(bool a, BooleanVariable b)
		{
			return a != b.Value;
		}

		public static bool operator &(BooleanVariable a, BooleanVariable b)
		{
			return a.Value && b.Value;
		}

		public static bool operator |(BooleanVariable a, BooleanVariable b)
		{
			return a.Value || b.Value;
		}
	}
}
