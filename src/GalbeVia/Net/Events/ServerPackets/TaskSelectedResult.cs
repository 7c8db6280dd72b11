/*
 * Applies a task selected by the server. It looks the task up by id in the current competition,
 * sets the task's map from the packet and makes it the current task. A failed lookup is logged and
 * then raised as an exception, because the task stays null.
 */
using NLog;
using GalbeVia.Net.Data;
using System;

namespace GalbeVia.Net.Events.ServerPackets
{
    //--sended by server
    public class TaskSelectedResult : ServerPacket
    {
        private static readonly Logger _log = LoggerFactory.GetLogger(typeof(TaskSelectedResult).Name);

        public TaskSelectedResult(int type, ReceiveTools rt)
            : base(type, rt)
        {
        }

        public override void Handle(ref IBuffer buffer)
        {
            var task = packet.packetVariables["task"].GetObject();
            Task taskResult = null;
            try
            {
                // Any exception from this lookup is caught only for logging. The null check below
                // then turns every failed lookup into the same error that names the id.
                taskResult = UserData.GetInstance().GetCurrentCompetition().GetTaskWithId(task["id"].GetInt());
            }
            catch (Exception ex)
            {
                _log.sbDebug($"Cannot get task with id {task["id"]}. Exception: {ex}");
            }

            if (taskResult == null)
                throw new Exception("No task on client with id " + task["id"].GetInt());
            taskResult.SetMap(task["map"].GetString());
            UserData.GetInstance().SetCurrentTask(taskResult);            
        }
    }
}
