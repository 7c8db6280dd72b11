/*
 * Handles a server push that turns one task's active flag on or off. It reads competitionId,
 * taskId and active from the packet and passes them to the user data repository, logging before
 * and after the read.
 */
using NLog;
using GalbeVia.Net.Data;

namespace Assets.Scripts.Network.GalbeVia.Net.Events.ServerPackets
{
    class UpdateActiveTask : global::GalbeVia.Net.Events.ServerPackets.ServerPacket
    {
        public UpdateActiveTask(int packetType, ReceiveTools packet)
            : base(packetType, packet)
        {

        }

        public override void Handle(ref IBuffer buffer)
        {
            Logger _log = LoggerFactory.GetLogger(typeof(UpdateActiveTask).Name);
            _log.Info("UPDATE LEVEL MESSAGE RECIEVED");
            int competitionId = packet.packetVariables["competitionId"].GetInt();
            int taskId = packet.packetVariables["taskId"].GetInt();
            // Only an integer 1 counts as active, so 0, 2 or any other value gives false.
            bool active = packet.packetVariables["active"].GetInt() == 1;
            GameManager.UserDataRepository.SetActiveToTask(competitionId, taskId, active);
            _log.Info("UPDATE LEVEL MESSAGE SUCCESSFULLY READ");
        }
    }    
}
