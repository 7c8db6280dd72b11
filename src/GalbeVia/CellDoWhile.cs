/*
 * Runs a loop whose body always executes once before its condition is checked. The condition is
 * kept in postfix form and evaluated by Run after variable substitution; Detector holds the latest
 * result and steers GetIndexEndBody, IsEndBody and IsJump.
 */
using System.Collections.Generic;

namespace GalbeVia
{
	public class CellDoWhile : NoQuantCell
	{
		private bool Detector;

		private bool FirstIter;

		private readonly string PolizSTR;

		public CellDoWhile(int index, string STR)
		{
			FirstIter = true;
			Index = index;
			PolizSTR = LogPoliz.GetExpression(STR);
			Capacity = -1;
			Detector = false;
		}

		public override int GetIndexEndBody(ref List<Cell> ArrayCell, Dictionary<string, TGameObject> arraysObject = null)
		{
			int result = Index + Capacity + 1;
			if (Detector)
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
			PopValue = !Detector;
			return result;
		}

		public override int Run(ref List<Cell> ArrayCell, bool flag = true, Dictionary<string, TGameObject> arraysObject = null)
		{
			int num = Index;
			// Nested cells are reset so inner loops start fresh on each pass.
			for (int i = Index + 1; i <= Index + Capacity; i++)
			{
				if (ArrayCell[i] is NoQuantCell)
				{
					(ArrayCell[i] as NoQuantCell).ResetCell();
				}
			}
			string s = Translation(PolizSTR, arraysObject);
			Detector = LogPoliz.Calculate(s) != 0.0;
			if (!FirstIter)
			{
				// A false condition goes to Index+Capacity+1, one past the body's last index,
				// where the while cell goes to Index+Capacity.
				num = Detector ? (Index + 1) : (Index + Capacity + 1);
			}
			else
			{
				FirstIter = false;
				// The condition is checked only at the end of the pass, through Run again.
				Detector = true;
				num = Index + 1;
			}
			return num;
		}

		public override bool IsJump()
		{
			PopValue = !Detector;
			return Detector;
		}

		public override void ResetCell()
		{
			// Only the first-pass flag is cleared, so the next Run enters the body without
			// checking again.
			FirstIter = true;
		}
	}
}
