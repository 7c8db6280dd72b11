/*
 * Visitor contract: an implementation receives a whole SyntaxTree in one Visit call.
 */
namespace Assets.Scripts.Game_States.Game_Play.View.Controllers.Code
{
    public interface ISyntaxTreeVisitor
    {
        void Visit(SyntaxTree syntaxTree);
    }
}
