/*
 * Leaf command of the memory system: a Cell stores one command as its Data string and always
 * counts as one slot in both Size and SizeView. Show returns Data as is, ShowDebug adds the
 * isDelete flag, and ShowCodeLine drops the value "0". Clone copies the ID, Data and isDelete and
 * keeps the same parent.
 */
using System;
using UnityEngine;

namespace MemorySystem
{
    public class Cell : ICell
    {
        public Cell(ref ICell _parent, int id, string data)
        {
            this.parent = _parent;
            this.ID = id;
            this.Data = data;
        }
        public Cell(int id, string data)
        {
            this.parent = null;
            this.ID = id;
            this.Data = data;
        }

        public override int Size
        {
            get
            {
                return 1;
            }
        }

        public override int SizeView
        {
            get
            {
                return 1;
            }
        }

        public override string ShowDebug(ref bool isEmptyConstruct)
        {
            string mes = Data + "," + isDelete + " ";
            return mes;
        }

        public override string Show()
        {
            return Data;
        }

        public override string ShowCarriageString()
        {
            throw new NotImplementedException();
        }
        public override ICell Clone()
        {
            Cell _clone = new Cell(ref parent, this.ID, this.Data);
            _clone.isDelete = isDelete;

            return _clone;
        }




        /// <summary>
        /// Вывод команд для дебага
        /// </summary>
        /// <returns></returns>
        public override string ShowCodeLine()
        {
            // E.g. Data "0" renders as nothing and Data "5" as " 5"; the leading space separates
            // it from the previous item in a construct's line.
            if(Data == "0")
            {
                return string.Empty;
            }
            else
            {
                return " " + Data;
            }

        }
    }
}
