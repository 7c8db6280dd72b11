/*
 * Reads the result code of an item pickup and its control value from the packet. The two constants
 * name result 0 as success and 1 as an error. Both keys must be present.
 */
using NLog;
using GalbeVia.Net.Data;

namespace GalbeVia.Net.Events.ServerPackets
{
    public class PickupItemResult : ServerPacket
    {
        private static readonly Logger _log = LoggerFactory.GetLogger(typeof(PickupItemResult).Name);

        public const int SUCCESSFULY_PICKUPED = 0;
        public const int ERROR_WHILE_PICKUPING = 1;

        public PickupItemResult(int packetType, ReceiveTools packet)
            : base(packetType, packet)
        {
        }

        public override void Handle(ref IBuffer buffer)
        {
            var result = packet.packetVariables["result"].GetInt();
            var control = packet.packetVariables["control"].GetInt();
        }
    }
}
