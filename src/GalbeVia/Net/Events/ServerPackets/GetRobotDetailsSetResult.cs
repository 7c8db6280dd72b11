/*
 * Saves the robot details JSON sent by the server under the details_JSON config key and then
 * re-initializes the item database. The config write comes first, so the new JSON is already
 * stored when Initialize runs.
 */
using NLog;
using Assets.Scripts.Network.GalbeVia.Net.Model;
using GalbeVia.Net.Data;

namespace GalbeVia.Net.Events.ServerPackets
{
    //--sended by server
    public class GetRobotDetailsSetResult : ServerPacket
    {
        private static readonly Logger _log = LoggerFactory.GetLogger(typeof(GetRobotDetailsSetResult).Name);

        public GetRobotDetailsSetResult(int packetType, ReceiveTools packet)
            : base(packetType, packet)
        {
        }

        public override void Handle(ref IBuffer buffer)
        {
            var json = packet.packetVariables["json"].GetString();
            Configs.SetParametr("details_JSON", json);
            ItemDatabase.Instance.Initialize();
            _log.Debug("Json of details update.");
        }
    }
}
