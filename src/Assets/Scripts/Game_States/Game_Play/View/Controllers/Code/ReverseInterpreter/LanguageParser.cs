/*
 * Passes the input to whichever IInterpreter is supplied and returns that interpreter's result
 * unchanged.
 */
namespace Assets.Scripts.Game_States.Game_Play.View.Controllers.Code.ReverseInterpreter
{
    public class LanguageParser
    {
        public LanguageParser()
        {

        }

        public string Parse(IInterpreter interpreter, string input)
        {
            return interpreter.Parse(input);
        }

    }
}
