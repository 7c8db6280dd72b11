/*
 * Network event posted when deferred solves were sent successfully; handling it raises
 * on_SendDefferedSolves_Ok on the game-wide buffer, not on the buffer passed in.
 */
using GalbeVia.Net.Events;
using NLog;

namespace Assets.Scripts.Network.GalbeVia.Net.Events.NetworkStatus
{
    public class DefferedSolvesResult : NetworkEvent
    {
        private static readonly Logger _log = LoggerFactory.GetLogger(typeof(DefferedSolvesResult).Name);

        internal DefferedSolvesResult()
        {
        }

        public override void Handle(ref IBuffer buffer)
        {
            GameManager.GlobalBuffer.Notify(keyEvents.on_SendDefferedSolves_Ok, null);
        }
    }
}
