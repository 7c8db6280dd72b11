/*
 * Handles a competition-finished server packet by reading the "competitionId" integer from the
 * packet variables; the handler changes no other state.
 */
using GalbeVia.Net.Data;
using NLog;

namespace GalbeVia.Net.Events.ServerPackets
{
    public class CompetitionFinished : ServerPacket
    {
        private static readonly Logger _log = LoggerFactory.GetLogger(typeof(CompetitionFinished).Name);

        public CompetitionFinished(int packetType, ReceiveTools packet) : base(packetType, packet)
        {
        }

        public override void Handle(ref IBuffer buffer)
        {
            var competitionId = packet.packetVariables["competitionId"].GetInt();
        }
    }
}
