/*
 * Stands for a call: it has no body of its own, and Run returns RefIndex as the next index to go
 * to.
 */
using System.Collections.Generic;

namespace GalbeVia
{
	public class CellRefFunction : NoQuantCell
	{
		public int RefIndex
		{
			get;
			set;
		}

		public CellRefFunction(int index, int RIndex = 0)
		{
			Index = index;
			RefIndex = RIndex;
		}

		public override bool IsJump()
		{
			// Every query answers yes: jump, end of body and pop are all true on each call.
			return true;
		}

		public override int GetIndexEndBody(ref List<Cell> ArrayCell, Dictionary<string, TGameObject> arraysObject = null)
		{
			return Index;
		}

		public override bool IsEndBody(int CurrentIndexCarrier)
		{
			return true;
		}

		public override int Run(ref List<Cell> ArrayCell, bool flag = true, Dictionary<string, TGameObject> arraysObject = null)
		{
			return RefIndex;
		}

		public override void IncParams()
		{
		}

		public override bool IsPoP()
		{
			return true;
		}
	}
}
