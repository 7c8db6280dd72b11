/*
 * Acknowledges the server's reply to a task choice by writing a debug log line. Nothing in the
 * packet is read and no state changes.
 */
using NLog;
using GalbeVia.Net.Data;

namespace GalbeVia.Net.Events.ServerPackets
{
    //--sended by server
    public class TaskChosedResult : ServerPacket
    {
        private static readonly Logger _log = LoggerFactory.GetLogger(typeof(TaskChosedResult).Name);

        public TaskChosedResult(int type, ReceiveTools rt)
            : base(type, rt)
        {
        }

        public override void Handle(ref IBuffer buffer)
        {
            _log.Debug("Task choosed received");
        }
    }
}
