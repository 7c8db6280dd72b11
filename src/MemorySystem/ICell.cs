/*
 * Abstract base for all memory cells, holding color, text data, ID, deletability and parent, and
 * declaring the size and rendering members each cell kind supplies.
 */
namespace MemorySystem
{
    public abstract class ICell
    {
        public int colorID;
        public string Data;
        public int ID;

        /// <summary>
        /// New cells start deletable; Function's CleanCommands, ChangeCell and DestroyCell act only
        /// on cells whose flag is true.
        /// </summary>
        public bool isDelete = true;
        public abstract int Size { get; }

        public ICell parent;
        public abstract int SizeView
        {
            get;
        }

        public abstract string ShowDebug(ref bool isEmptyConstruct);

        public abstract string Show();

        public abstract string ShowCarriageString();

        public abstract ICell Clone();

        public abstract string ShowCodeLine();

        public virtual string GetData()
        {
            return Data;
        }
    }
}
