/*
 * Handles the server's answer to a competition choice. On OK it marks a competition as selected
 * and stores its ID, then either finishes a pending reconnection or sets the championship flag and
 * requests the task set. On the no-such-competition code it only logs.
 */
using GalbeVia.Net.Data;
using NLog;

namespace GalbeVia.Net.Events.ServerPackets
{
    public class CompetitionChoseResult : ServerPacket
    {
        private static readonly Logger _log = LoggerFactory.GetLogger(typeof(CompetitionChoseResult).Name);

        public const int OK = 0;
        public const int NO_SUCH_COMPETITION_IN_SESSION = 1;

        public CompetitionChoseResult(int packetType, ReceiveTools packet) : base(packetType, packet)
        {
        }

        public override void Handle(ref IBuffer buffer)
        {
            var result = packet.packetVariables["result"].GetInt();
            var competitionId = packet.packetVariables["competitionId"].GetInt();
            _log.sbDebug($"Competition received ID: {competitionId}, (Is reconnect {NetworkManager.GetInstance().IsReconnecting()})");
            switch (result)
            {
                case OK:
                    _log.sbDebug($"ServerPacket: OK {competitionId}");
                    
                    // The flag and ID are set before the branch, so both paths see the chosen
                    // competition, and the GetCurrentCompetition call below reads the ID stored
                    // here.
                    NetworkManager.GetInstance().IsCompetitionSelected = true;
                    GameManager.UserDataRepository.SetCurrentCompetition(competitionId);
                    if (NetworkManager.GetInstance().IsReconnecting())
                    {
                        NetworkManager.GetInstance().FinishReconnection();
                    }
                    else
                    {
                        // A competition type of "scenario" sets IsChampionship to true; any other
                        // type sets it to false.
                        UserData.GetInstance().IsChampionship = GameManager.UserDataRepository.GetCurrentCompetition().GetTypeCompetition == "scenario";
                        GameManager.DataChannel.GetTaskset();
                    }
                    break;
                case NO_SUCH_COMPETITION_IN_SESSION:
                    _log.sbDebug("No such competition like " + competitionId);
                    break;
            }
        }
    }
}
