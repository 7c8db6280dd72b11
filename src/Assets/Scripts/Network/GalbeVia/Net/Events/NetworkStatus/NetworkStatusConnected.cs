/*
 * Network event for an established server connection. Handling it raises on_Connect_OK on the
 * buffer, resets the ping clock and starts the repeating SendPing calls. It then clears the
 * no-connection flag, first showing a reconnected popup if that flag was set.
 */
using NLog;
using GalbeVia;
using GalbeVia.Net.Events;

namespace Assets.Scripts.Network.GalbeVia.Net.Events.NetworkStatus
{
    public class NetworkStatusConnected : NetworkEvent
    {
        private static readonly Logger _log = LoggerFactory.GetLogger(typeof(NetworkStatusConnected).Name);

        internal NetworkStatusConnected()
        {
        }

        public override void Handle(ref IBuffer buffer)
        {
            _log.sbDebug("Connection with server established! (Is reconnect: " +
                         global::GalbeVia.NetworkManager.GetInstance().IsReconnecting() + ")");


                buffer.Notify(keyEvents.on_Connect_OK, null);


            
            // The received time is reset before SendPing is started with zero delay, so SendPing's
            // 40000 ms silence check does not fire at once on an old value.
            global::GalbeVia.NetworkManager.GetInstance().SetLastPingReceivedTime(global::GalbeVia.NetworkManager.CurrentTimeMillis());
            global::GalbeVia.NetworkManager.GetInstance().InvokeRepeating("SendPing", 0, Configs.GetParametr<int>("speedAnimation") + 1);

			// The connected popup appears only when NoInternet has already shown its no-connection
			// popup.
			if (NetworkManager.IsNoConnectionNotified)
			{
				PopUpWindow.instane.ShowTextMessage(PopUpWindow.TypeMessage.ConnectOK, PopUpWindow.AligmentWindow.leftUp);
				NetworkManager.IsNoConnectionNotified = false;
			}


            NetworkManager.IsNoConnectionNotified = false;
        }
    }
}
