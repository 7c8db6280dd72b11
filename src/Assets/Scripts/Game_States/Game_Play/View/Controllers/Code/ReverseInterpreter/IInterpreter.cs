namespace Assets.Scripts.Game_States.Game_Play.View.Controllers.Code.ReverseInterpreter
{
    /// <summary>
    /// Reads the code text of one language back into the program string.
    /// </summary>
    public interface IInterpreter
    {
        string Parse(string input);
    }
}
