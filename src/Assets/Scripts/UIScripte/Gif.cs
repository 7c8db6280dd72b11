/*
 * Declares an empty internal class with no fields or behavior.
 */
namespace Assets.Scripts.UIScripte
{
    class Gif
    {
    }
}
