/*
 * Turns the server's competition list into Competition objects, stores them all in the user data
 * repository and then raises on_CompetitionsList_OK. While the network manager reports a
 * reconnect, the list is not parsed. In that case the handler resumes the last chosen competition
 * if one was selected, and otherwise finishes the reconnection. The optional keys data and
 * requireRobots fall back to empty values when they are absent.
 */
using NLog;
using GalbeVia.Net.Data;
using System.Collections.Generic;
using System.Linq;

namespace GalbeVia.Net.Events.ServerPackets
{
    public class CompetitionListResult : ServerPacket
    {
        private static readonly Logger _log = LoggerFactory.GetLogger("CompetitionListResult");

        public CompetitionListResult(int packetType, ReceiveTools packet)
            : base(packetType, packet)
        {
        }

        public override void Handle(ref IBuffer buffer)
        {
            _log.sbDebug(string.Format("Competition list Received.(Is reconnect {0})", NetworkManager.GetInstance().IsReconnecting()));
            // During a reconnect the stored list stays as it is, so a list that arrives
            // mid-reconnect neither replaces it nor fires the OK event.
            if (!NetworkManager.GetInstance().IsReconnecting())
            {
                PacketVariable[] competitions = packet.packetVariables["competitions"].GetArray();
                _log.sbDebug(string.Format("Competitions in array: {0}", competitions.Length));
                List<Competition> list = new List<Competition>();
                for (int i = 0; i < competitions.Length; i++)
                {
                    Dictionary<string, PacketVariable> pv = competitions[i].GetObject();
                    int solvedCount = pv["solvedCount"].GetInt();
                    int tasksCount = pv["tasksCount"].GetInt();
                    bool acceptPartial = pv["acceptPartial"].GetBoolean();
                    // data stays empty when the key is missing. Only a non-empty value goes
                    // through decompression, so an empty string is never passed to
                    // DeCompressString.
                    string data = string.Empty;
                    if (pv.ContainsKey("data"))
                    {
                        data = pv["data"].GetString();
                        if (data != string.Empty)
                            data = CompressorString.DeCompressString(pv["data"].GetString());
                    }
                    List<string> requireRobots = new List<string>();
                    if (pv.ContainsKey("requireRobots"))
                    {
                        // requireRobots is a comma-separated string that is trimmed only at its
                        // ends, so "a, b" splits into "a" and " b" with the inner space kept. An
                        // empty or whitespace-only value leaves the list empty instead of
                        // producing one empty entry.
                        string requireRobototsString = pv["requireRobots"].GetString().Trim();
                        if (!string.IsNullOrEmpty(requireRobototsString))
                            requireRobots = requireRobototsString.Split(',').ToList();
                    }

                    string envyString = "";
                    if (pv.ContainsKey("environment"))
                    {
                        envyString = pv["environment"].GetString().Trim();
                    }

                    // The keys read here without a ContainsKey check must be present in every
                    // entry, or the dictionary lookup throws. The same holds for solvedCount,
                    // tasksCount and acceptPartial above.
                    var comp = new Competition(
                        pv["id"].GetInt(),
                        pv["name"].GetString(),
                        pv["start"].GetLong(),
                        pv["end"].GetLong(),
                        pv["active"].GetInt(),
                        pv["sprite"].GetString(),
                        acceptPartial,
                        solvedCount,
                        tasksCount,
                        pv["type"].GetString(),
                        data,
                        requireRobots
                    );
                    list.Add(comp);
                }
                // The list is handed over only after the loop finishes, so listeners of
                // on_CompetitionsList_OK see the complete set.
                GameManager.UserDataRepository.SetCompetetion(list);
                buffer.Notify(keyEvents.on_CompetitionsList_OK, null);
            }
            else
            {
                _log.sbDebug("Reloading last competition");
                if (NetworkManager.GetInstance().IsCompetitionSelected)
                    NetworkManager.GetInstance().ChoseLastCompetition();
                else
                    NetworkManager.GetInstance().FinishReconnection();
            }
        }
    }
}
