/*
 * Handles the server's verdict on a submitted solve. Whatever the result, it removes the control
 * bytes from the pending pool and from local storage, and it hides the loading window. If a result
 * was awaited, it raises on_VictoryGame once and clears the wait flag. A non-zero result is only
 * logged, with its text looked up in ERROR_MESSAGES.
 */
using NLog;
using GalbeVia.Net.Data;

namespace GalbeVia.Net.Events.ServerPackets
{
    //--sended by server
    public class TaskSolveResult : ServerPacket
    {
        private static readonly Logger _log = LoggerFactory.GetLogger(typeof(TaskSolveResult).Name);

        public const int TASK_SUCCESSFULY_SOLVED = 0;
        public const int COMPETITION_STOPPED = 1;
        public const int COMPETITION_DOESNT_ACCEPT_PARTIAL = 2;
        public const int INVALID_DEGREE_OF_SUCCESS = 3;

        public TaskSolveResult(int type, ReceiveTools rt)
            : base(type, rt)
        {
        }

        public override void Handle(ref IBuffer buffer)
        {
            int result = packet.packetVariables["result"].GetInt();
            int taskId = packet.packetVariables["taskId"].GetInt();
            var control = packet.packetVariables["control"].GetByteArray();
            _log.sbDebug($"Task solve received: ID: {taskId} result: {result}");            
            NetworkManager.GetInstance().SolvesPool.Remove(control);
            UIGlobal.SetActiveLoadWindow(false, 0.7f, true);

            // IsWaitResultSolve is cleared right after the notify, so a later solve result does
            // not raise the victory event again.
            if (NetworkManager.IsWaitResultSolve) {
                GamePlayState.bufferState.Notify(keyEvents.on_VictoryGame, null);
                NetworkManager.IsWaitResultSolve = false;
            }
            //--remove job buffer
            UserData.RemoveSolveFromStorage(control);
            //--
            if (result != TASK_SUCCESSFULY_SOLVED)
			{
                _log.sbDebug("Error saving task result! " + ERROR_MESSAGES[result]);
			}
		}

    	/// <summary>
    	/// This array is indexed by the result code. Entries 0 to 3 match the constants above, and
    	/// entry 4 has text but no constant.
    	/// </summary>
    	public static string[] ERROR_MESSAGES = new string[] {"[SUCCESS]", "competition stopped", "competition doesn't accept partial", "invalid degree of success", "invalid control sended"};
    }
}
