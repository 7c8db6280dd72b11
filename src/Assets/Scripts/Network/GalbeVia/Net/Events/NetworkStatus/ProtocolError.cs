/*
 * Network event for a connection that failed for a reason other than the network. Handling it logs
 * an error and broadcasts the connect-failure event.
 */
using NLog;
using GalbeVia.Net.Events;

namespace Assets.Scripts.Network.GalbeVia.Net.Events.NetworkStatus
{
    /// <summary>
    /// Соединение не удалось создать не из-за сети (NetConnection.InitNetConnection): подключения нет.
    /// </summary>
    public class ProtocolError : NetworkEvent
    {
        private static readonly Logger _log = LoggerFactory.GetLogger(typeof(ProtocolError).Name);

        internal ProtocolError()
        {
        }

        public override void Handle(ref IBuffer buffer)
        {
            _log.Error("Protocol error: the connection to the server is not established");
            // Subscribers to on_Connect_FAIL get a null payload, so they must not expect data.
            buffer.Notify(keyEvents.on_Connect_FAIL, null);
        }
    }
}
