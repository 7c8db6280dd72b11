/*
 * Runs a loop that tests its condition before each pass. The condition is stored in postfix form;
 * Run substitutes variables, evaluates it, and enters the first body cell when it is non-zero or
 * goes to Index+Capacity when it is zero.
 */
using System.Collections.Generic;

namespace GalbeVia
{
	public class CellWhile : NoQuantCell
	{
		public bool Detector;

		public string PolizSTR;

		public CellWhile(int index, string STR)
		{
			Index = index;
			PolizSTR = LogPoliz.GetExpression(STR);
			Capacity = -1;
			// Detector starts false, so GetIndexEndBody returns Index+Capacity+1 until a Run has
			// found the condition true.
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
			int result = Index;
			for (int i = Index + 1; i <= Index + Capacity; i++)
			{
				if (ArrayCell[i] is NoQuantCell)
				{
					(ArrayCell[i] as NoQuantCell).ResetCell();
				}
			}
			string s = Translation(PolizSTR, arraysObject);
			Detector = LogPoliz.Calculate(s) != 0.0;
			result = ((!Detector) ? (Index + Capacity) : (Index + 1));
			return result;
		}

		public override void UpdateDetector(Dictionary<string, TGameObject> arraysObject)
		{
			// Re-evaluates the condition without resetting nested cells or choosing a next index.
			string s = Translation(PolizSTR, arraysObject);
			Detector = LogPoliz.Calculate(s) != 0.0;
		}

		public override bool IsJump()
		{
			PopValue = !Detector;
			return Detector;
		}

		public override bool IsCondition()
		{
			// True once the latest evaluation found the condition zero.
			return !Detector;
		}
	}
}
