/*
 * Completes a ping round trip. It records the receive time, subtracts the stored send time and
 * broadcasts "Ping: " plus the elapsed milliseconds on the data channel. For example, a ping sent
 * at 1000 and received at 1045 gives "Ping: 45".
 */
using NLog;
using GalbeVia.Net.Data;
using System;

namespace GalbeVia.Net.Events.ServerPackets
{
    //--sended by server
    public class PingResponse : ServerPacket
    {
        private static readonly Logger _log = LoggerFactory.GetLogger(typeof(PingResponse).Name);

        public PingResponse(int type, ReceiveTools rt)
            : base(type, rt)
        {
        }

        public override void Handle(ref IBuffer buffer)
        {
            NetworkManager.GetInstance().SetLastPingReceivedTime(NetworkManager.CurrentTimeMillis());
            string ping = "Ping: " + (NetworkManager.CurrentTimeMillis() - NetworkManager.GetInstance().GetLastPingSendedTime());
            GameManager.DataChannel.Buffer.Notify(keyEvents.on_Ping, ping);
        }
    }
}
