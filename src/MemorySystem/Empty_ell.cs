/*
 * A free memory slot: it counts one unit in both Size and SizeView, adds nothing to code-line or
 * carriage text, shows as a single blank and writes "0 " in debug output.
 */
namespace MemorySystem
{
    public class EmptyСell : ICell
    {
        public EmptyСell(ref ICell _parent)
        {
            parent = _parent;
            Data = string.Empty;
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

        public override string ShowCarriageString()
        {
            return string.Empty;
        }

        public override ICell Clone()
        {
            // The clone keeps the same parent as the original instead of getting a new one.
            return new EmptyСell(ref parent);
        }

        public override string ShowCodeLine()
        {
            return string.Empty;
        }

        public override string ShowDebug(ref bool isEmptyConstruct)
        {
            return "0 ";
        }

        public override string Show()
        {
            return " ";
        }

    }
}
