// Stand-in for Unity (UnityEngine): the namespace the game's scripts import; its types come with the full stand-in.
namespace UnityEngine
{
    internal static class StandIn
    {
    }
}
