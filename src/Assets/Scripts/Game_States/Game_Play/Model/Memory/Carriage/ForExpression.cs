/*
 * Holds the three variables a for-loop cell uses: the iterator, the start and the end. The
 * parameterless constructor leaves all three null.
 */
using Assets.Scripts.Game_States.Game_Play.Model.Memory.Base.Variables;

namespace Assets.Scripts.Game_States.Game_Play.Model.Memory.Carriage
{
    public class ForExpression
    {
		public IntegerVariable Iterator;
		public IntegerVariable Start;
		public IntegerVariable End;

		public ForExpression()
		{

		}

		public ForExpression(
			IntegerVariable i,
			IntegerVariable start,
			IntegerVariable end)
		{
			Iterator = i;
			Start = start;
			End = end;
		}

	}
}
