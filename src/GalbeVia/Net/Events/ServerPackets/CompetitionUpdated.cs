/*
 * Handles a competition update by reading five values from the packet into locals: the
 * competition's name, its start and end times as longs, its active flag as an int, and its sprite
 * name. Each of these keys must be present, or the lookup throws.
 */
using System.Text;

namespace GalbeVia.Net.Events.ServerPackets
{
    public class CompetitionUpdated : ServerPacket
    {
        private static readonly NLog.Logger _log = NLog.LoggerFactory.GetLogger(typeof(CompetitionUpdated).Name);

        public CompetitionUpdated(int packetType, Data.ReceiveTools packet)
            : base(packetType, packet)
        {

        }

        public override void Handle(ref IBuffer buffer)
        {
            string name = packet.packetVariables["name"].GetString();
            long start = packet.packetVariables["start"].GetLong();
            long end = packet.packetVariables["end"].GetLong();
            int active = packet.packetVariables["active"].GetInt();
            string sprite = packet.packetVariables["sprite"].GetString();
        }
    }
}
