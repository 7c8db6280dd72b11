/*
 * Marks a function body: Run resets the nested cells and enters at the first body cell, and
 * IsEndBody flags a pop once the current index reaches Index+Capacity.
 */
using System.Collections.Generic;

namespace GalbeVia
{
	public class CellFunction : NoQuantCell
	{
		public int NumberFunction;

		public int MaxCell
		{
			get;
			set;
		}

		public CellFunction(int index, int NumberFunction)
		{
			Index = index;
			// Starts at 0, unlike the loop cells, so after k IncParams calls the body ends at
			// Index+k.
			Capacity = 0;
			this.NumberFunction = NumberFunction;
		}

		public override int GetIndexEndBody(ref List<Cell> ArrayCell, Dictionary<string, TGameObject> arraysObject = null)
		{
			int capacity = Capacity;
			return Index + capacity;
		}

		public override bool IsJump()
		{
			// Never asks for a jump; leaving the body is signalled only through IsEndBody.
			return false;
		}

		public override void IncParams()
		{
			IncCapacity();
		}

		public override bool IsEndBody(int CurrentIndexCarrier)
		{
			bool flag = CurrentIndexCarrier >= Index + Capacity;
			PopValue = flag;
			return flag;
		}

		public override int Run(ref List<Cell> ArrayCell, bool flag = true, Dictionary<string, TGameObject> arraysObject = null)
		{
			for (int i = Index + 1; i <= Index + Capacity; i++)
			{
				if (ArrayCell[i] is NoQuantCell)
				{
					(ArrayCell[i] as NoQuantCell).ResetCell();
				}
			}
			return Index + 1;
		}

		public override bool IsPoP()
		{
			bool popValue = PopValue;
			PopValue = false;
			return popValue;
		}
	}
}
