/*
 * Defines the cells that the parser lays out in one flat list. The base cell holds its list
 * position, and the command cell returns its command when the carriage reaches it. The if/else
 * cell evaluates its expression in Run to choose the next index. It also counts how many following
 * cells belong to the true and else branches, so that IsEndBody and IsPoP can tell the carriage
 * when the block is finished.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Game_States.Game_Play.Model.Memory.Base;
using Assets.Scripts.Game_States.Game_Play.Model.Memory.Carriage;

namespace GalbeVia 
{
    public class Cell
	{
		protected int Index;
		public Cell()
		{

		}
    }

    public class CellСommand : QuantCell
	{
		/// <summary>
		/// так как данный символ квантовый - он возвращает команду для отображения, как результат работы метода GetCommand. 
		/// Этим и будет теперь заниматься контролоер
		/// </summary>
		readonly private Commands Com;
		public CellСommand(Commands _Com,int index)
		{
            Index = index;
			Com = _Com;
		}

		public override Commands GetCommand() => Com;
	}

	public class CellConditionElse : NoQuantCell
	{
		private bool Detector;
		private bool TrueOrFalse;
		readonly private string STR;
		private bool DetectAdd;
		private int TrueOffset;
		private int ElseOffset;
		private int id_parent;

		
		/// <summary>
		/// Count of true-branch cells before the else branch; -1 means no else was marked.
		/// </summary>
		public int ElseBorder = -1;
		
		public CellConditionElse(string str, int index, int Id_parent=0)
		{
			STR = LogPoliz.GetExpression(str);

			Index = index;
			Capacity = -1;
			TrueOffset = -1;
			ElseOffset = 0;
			id_parent = Id_parent;
			Detector = false;
            DetectAdd = true;
		} // Получение собственного объекта памяти на основе парсинга строки

		public void SetDetectAdd()
		{
			// From here on, IncParams counts else cells, and IsCondition always returns false.
			PopValue = false;
			DetectAdd = false;


		}

		private void IncTrueOffsety()
		{
			TrueOffset++;
		}

		private void IncElseOffset()
		{
			ElseOffset++;
		}

		public override int GetIndexEndBody(ref List<Cell> ArrayCell, Dictionary<string, TGameObject> arraysObject = null)
		{
			return Index + Capacity;
		}

		public override bool IsCondition()
		{
			if (DetectAdd == false || (DetectAdd == true &&  Detector == true))
				return false;
			return true;
		}

		public override bool IsEndBody(int CurrentIndexCarrier)
		{
			// After a true result with an else branch, the block ends at Index+TrueOffset, the
			// last true cell; otherwise it ends at Index+TrueOffset+ElseOffset. The result is kept
			// for IsPoP.
			bool value = false;
			if (!TrueOrFalse || DetectAdd)
				value = CurrentIndexCarrier >= (Index + TrueOffset + ElseOffset);
			else
				value = CurrentIndexCarrier >= (Index + TrueOffset);

			PopValue = value;
			return value;
		}
		public override bool IsJump() => true;

		public override int Run(ref List<Cell> ArrayCell, bool flag = true, Dictionary<string, TGameObject> arraysObject = null) //runCommand считает значение выражения и определяет IF
		{

			// A nonzero result means true and goes to Index+1. A false result with an else goes to
			// the first else cell: at index 4 with TrueOffset 2, that is 7. Without an else, it
			// goes to Index+TrueOffset, the last true cell, which IsEndBody already counts as the
			// end.
			int ind = Index;

			string val3 = Translation(STR, arraysObject);
			Detector = (LogPoliz.Calculate(val3) != 0);
			int indv3 = Index + TrueOffset + 1;
			if (DetectAdd == true)
			{
				indv3 = Index + TrueOffset;
			}
			ind = (Detector == false) ? indv3 : Index + 1;

			TrueOrFalse = Detector;

			return ind;


		}
		public override void IncParams()
        {
			IncCapacity();
			if(DetectAdd)
				IncTrueOffsety();
			else
				IncElseOffset();
		}

		public bool GetDetectAdd()
		{
			return DetectAdd;
		}

		/// <summary>
		/// Returns the flag set by the last IsEndBody once and clears it, so a second call returns
		/// false.
		/// </summary>
		public override bool IsPoP()
		{
			bool value = PopValue;
			PopValue = false;
			return value;
		}
	}
}
