/*
 * Implements IInterpreter with a Parse that returns an empty string for any input.
 */
namespace Assets.Scripts.Game_States.Game_Play.View.Controllers.Code.ReverseInterpreter.Interpreters
{
	public class PythonInterpreter : IInterpreter
	{
		public PythonInterpreter ()
		{
		}

        public string Parse(string input)
        {
            return string.Empty;
        }
    }
}
