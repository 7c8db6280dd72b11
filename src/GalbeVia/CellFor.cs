/*
 * Repeats its body a fixed number of times by counting Iterator down from BeginIterator, with no
 * variables or expression to evaluate.
 */
using System.Collections.Generic;

namespace GalbeVia
{
	public class CellFor : NoQuantCell
	{
		public int BeginIterator;

		public int Iterator;

		public CellFor(int index, int BIterator)
		{
			Index = index;
			BeginIterator = BIterator;
			Iterator = BeginIterator;
			Capacity = -1;
		}

		public override int GetIndexEndBody(ref List<Cell> ArrayCell, Dictionary<string, TGameObject> arraysObject = null)
		{
			int result = Index + Capacity;
			if (Iterator != 0)
			{
				result = Run(ref ArrayCell, flag: true, arraysObject);
			}
			return result;
		}

		public override bool IsPoP()
		{
			bool popValue = PopValue;
			PopValue = false;
			return popValue;
		}

		public override void IncParams()
		{
			IncCapacity();
		}

		public override bool IsEndBody(int CurrentIndexCarrier)
		{
			bool result = CurrentIndexCarrier >= Index + Capacity;
			PopValue = Iterator <= 0;
			return result;
		}

		public override bool IsCondition()
		{
			// A count of 0 leaves the body at once, as a false while does.
			return Iterator < 0;
		}

		public override int Run(ref List<Cell> ArrayCell, bool flag = false, Dictionary<string, TGameObject> arraysObject = null)
		{
			int result = Index;
			for (int i = Index + 1; i <= Index + Capacity; i++)
			{
				if (ArrayCell[i] is NoQuantCell)
				{
					(ArrayCell[i] as NoQuantCell).ResetCell();
				}
			}
			// The test uses the count before the decrement: BeginIterator 2 enters with 2 and 1,
			// leaving 0, then the third Run exits to Index+Capacity and leaves -1.
			result = ((Iterator != 0) ? (Index + 1) : (Index + Capacity));
			Iterator--;
			return result;
		}

		public override bool IsJump()
		{
			// Iterator reaches -1 only after the exiting Run, so only then is a pop flagged and
			// the jump refused.
			PopValue = Iterator == -1;
			return Iterator != -1;
		}

		public override void ResetCell()
		{
			// Restores the count so an enclosing loop's next pass repeats this loop in full.
			Iterator = BeginIterator;
		}
	}
}
