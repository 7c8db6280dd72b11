
/*
 * Visit accepts a syntax tree and returns without reading it.
 */
namespace Assets.Scripts.Game_States.Game_Play.View.Controllers.Code
{
    public class SyntaxTreeVisitorAddMethod : ISyntaxTreeVisitor
    {
        public void Visit(SyntaxTree syntaxTree)
        {
        }
    }
}
