/*
 * Builds the current competition's task list from the packet, but only while IsGetTaskSet is
 * false. In that case it parses every task, plus the node task sets for "nodeTask" competitions,
 * keyed by parent task id. It hands both to the competition and then passes that competition to
 * LocalDataProbeController.Initial. Afterwards the flag is set and on_GetTaskset_OK is raised even
 * when parsing was skipped.
 */
using NLog;
using GalbeVia.Net.Data;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace GalbeVia.Net.Events.ServerPackets
{
    // --sended by server
    public class TasklistResult : ServerPacket
    {
        private static readonly Logger _log = LoggerFactory.GetLogger(typeof(TasklistResult).Name);

        public TasklistResult(int packetType, ReceiveTools packet)
            : base(packetType, packet)
        {
        }

        public override void Handle(ref IBuffer buffer)
        {
            _log.sbDebug("Task list received");
            // While IsGetTaskSet is true, incoming lists are not parsed and the competition keeps
            // its current tasks.
            if (!NetworkManager.GetInstance().IsGetTaskSet)
            {
                PacketVariable[] tasks = packet.packetVariables["tasks"].GetArray();

                _log.sbDebug($"Tasks in packet: {tasks.Length}");

                //--Подзадачи.
                var nodeTasks = new Dictionary<int, Dictionary<int, Task>>();
                // nodeTaskSets is read only for "nodeTask" competitions, and other types pass an
                // empty dictionary to SetTasks. A current competition is needed here and again
                // below.
                if (GameManager.UserDataRepository.GetCurrentCompetition().GetTypeCompetition == "nodeTask")
                {
                    PacketVariable[] nodeTaskSetsArray = packet.packetVariables["nodeTaskSets"].GetArray();

                    foreach (PacketVariable nodeTaskSetRaw in nodeTaskSetsArray)
                    {
                        Dictionary<string, PacketVariable> nodeTaskSet = nodeTaskSetRaw.GetObject();
                        int taskID = nodeTaskSet["taskID"].GetInt();

                        var nodeTasksInSetArray = nodeTaskSet["tasks"].GetArray();
                        var nodeTasksInSet = new Dictionary<int, Task>();
                        foreach (var ntRaw in nodeTasksInSetArray)
                        {
                            var nodeTaskDict = ntRaw.GetObject();
                            int ntId = nodeTaskDict["id"].GetInt();

                            // A node task counts as accessible when the access key is absent,
                            // unlike a top-level task below. When the key is present, only the
                            // value 1 grants access.
                            bool ntAccess = true;
                            if (nodeTaskDict.ContainsKey("access"))
                            {
                                ntAccess = nodeTaskDict["access"].GetInt() == 1;
                            }

                            string ntTrophy = string.Empty;
                            if (nodeTaskDict.ContainsKey("trophy"))
                            {
                                ntTrophy = nodeTaskDict["trophy"].GetString();
                            }

                            var nt = new Task(
                                ntId,
                                nodeTaskDict["name"].GetString(),
                                nodeTaskDict["map"].GetString(),
                                nodeTaskDict["solved"].GetInt(),
                                nodeTaskDict["price"].GetInt(),
                                nodeTaskDict["degreeOfSuccess"].GetFloat(),
                                nodeTaskDict["jsonMap"].GetString(),
                                nodeTaskDict["rate"].GetInt(),
                                ntAccess,
                                ntTrophy,
                                nodeTaskDict["isCompress"].GetInt() == 1
                                );

                            // Dictionary.Add throws on a duplicate key. Node task ids must
                            // therefore be unique within a set, and parent taskID values must be
                            // unique across sets.
                            nodeTasksInSet.Add(ntId, nt);
                        }

                        nodeTasks.Add(taskID, nodeTasksInSet);
                    }
                }
                // --

                var _tasks = new List<Task>();
                var czIds = new Dictionary<int, string>();
                var czAvailable = new Dictionary<int, bool>();

                if (UserData.GetInstance().IsChampionship)
                {
                    // In championship mode czIds gets 20 keys, 787 through 806, each mapped to an
                    // empty string.
                    int czNum = 787;
                    for (int i = 0; i < 20; i++)
                        czIds.Add(czNum++, string.Empty);
                }

                bool IsNadSzachowocka = false;

                for (int i = 0; i < tasks.Length; i++)
                {
                    var pv = tasks[i].GetObject();
                    int taskId = pv["id"].GetInt();
                    string taskMap = pv["jsonMap"].GetString();
                    int solved = pv["solved"].GetInt();
                    double degree = pv["degreeOfSuccess"].GetFloat();

                    // A top-level task without an access key is treated as locked, and only the
                    // value 1 grants access.
                    bool access = false;
                    if (pv.ContainsKey("access"))
                    {
                        access = pv["access"].GetInt() == 1;
                    }

                    string taskTrophy = string.Empty;
                    if (pv.ContainsKey("trophy"))
                    {
                        taskTrophy = pv["trophy"].GetString();
                    }

                    // Tasks are added in the packet's order. As with node tasks, isCompress is
                    // true only for the value 1.
                    Task task = new Task(
                        taskId,
                        pv["name"].GetString(),
                        pv["map"].GetString(),
                        solved,
                        pv["price"].GetInt(),
                        degree,
                        taskMap,
                        pv["rate"].GetInt(),
                        access,
                        taskTrophy,
                        pv["isCompress"].GetInt() == 1
						);
                    _tasks.Add(task);
                }

                // The competition receives its tasks before the same object is passed to
                // LocalDataProbeController.Initial.
                GameManager.UserDataRepository.GetCurrentCompetition().SetTasks(_tasks, nodeTasks);
                LocalDataProbeController.Initial(GameManager.UserDataRepository.GetCurrentCompetition());
            }

            // This is set outside the if block, so the flag and the OK event apply both after
            // parsing and when parsing was skipped.
            NetworkManager.GetInstance().IsGetTaskSet = true;
            buffer.Notify(keyEvents.on_GetTaskset_OK, null);
        }
    }
}
