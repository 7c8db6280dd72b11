/*
 * Runs a counted loop over the body cells that follow it in the cell list, with an iterator, start
 * and end taken from a for-expression. Each Run moves the iterator on, resets nested cells and
 * returns where to go next; IsEndBody and IsJump set PopValue, which IsPoP hands out once and
 * clears.
 */
using Assets.Scripts.Game_States.Game_Play.Model.Memory.Base.Variables;
using GalbeVia;
using System.Collections.Generic;

namespace Assets.Scripts.Game_States.Game_Play.Model.Memory.Carriage
{
	public class CellForV : NoQuantCell
	{
		private IntegerVariable _varIteraror;

		private IntegerVariable _startValue;

		private IntegerVariable _endValue;

		private bool inRun;

		private bool Detector;

		private bool isWrongCondition;

		public CellForV(int index, ForExpression expr)
		{
			Index = index;
			_startValue = expr.Start;
			_endValue = expr.End;
			_varIteraror = expr.Iterator;
			_varIteraror.OverrideInitialValue(_startValue.Value);
			// Starts at -1 and grows by one per IncParams; the body spans Index+1 to
			// Index+Capacity.
			Capacity = -1;
			Detector = false;
		}

		public override int GetIndexEndBody(ref List<Cell> ArrayCell, Dictionary<string, TGameObject> arraysObject = null)
		{
			int result = Index + Capacity + 1;
			if (_varIteraror <= _endValue)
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
			// Flags a pop on the last pass: with end value 3, the pass with iterator 2 gives 2 >=
			// 2.
			PopValue = _varIteraror.Value >= _endValue.Value - 1;
			return result;
		}

		public override int Run(ref List<Cell> ArrayCell, bool flag = false, Dictionary<string, TGameObject> arraysObject = null)
		{
			if (!inRun)
			{
				_varIteraror.Value = _startValue.Value;
			}
			else
			{
				_varIteraror.Increment();
			}
			int num = Index;
			for (int i = Index + 1; i <= Index + Capacity; i++)
			{
				if (ArrayCell[i] is NoQuantCell)
				{
					(ArrayCell[i] as NoQuantCell).ResetCell();
				}
			}
			// The end is exclusive: the body is entered only while the iterator is below the end
			// value, and on exit inRun is cleared so the next Run reloads the start value.
			Detector = (_varIteraror.Value < _endValue.Value);
			num = ((!Detector) ? (Index + Capacity) : (Index + 1));
			inRun = Detector;
			return num;
		}

		public override bool IsJump()
		{
			// True only when the iterator has reached the exclusive end value.
			PopValue = (_varIteraror.Value >= _endValue.Value);
			return !PopValue;
		}

		public override bool IsCondition()
		{
			return !Detector;
		}

		public override void ResetCell()
		{
			_varIteraror.Reset();
			inRun = false;
		}
	}
}
