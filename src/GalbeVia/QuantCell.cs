/*
 * Base for command cells; GetCommand gives no command by default.
 */
namespace GalbeVia
{
	public class QuantCell : Cell
	{
		public virtual Commands GetCommand()
		{
			return Commands.cmdNone;
		}
	}
}
