/*
 * Base class for events produced by the network layer. Its constructor enqueues each new instance
 * through NetworkManager.AddEvent, so creating an event is what posts it. NetworkManager's Update
 * later drains the queue and calls Handle. The constants list numeric command and status codes.
 * The static Notify methods are factories that create, and so post, the status events.
 */
using System.Collections.Generic;
using Assets.Scripts.Network.GalbeVia.Net.Events.NetworkStatus;
using NLog;
using GalbeVia.Net.Data;

namespace GalbeVia.Net.Events
{
    public abstract class NetworkEvent
    {
        private static readonly Logger _log = LoggerFactory.GetLogger(typeof(NetworkEvent).Name);
    
        public const short CMD_LOGIN_RESULT = 2;
        public const short CMD_COMPETITION_LIST_RESULT = 3;
        public const short CMD_TASKS_LIST_RESULT = 5;
        public const short CMD_TASK_SELECTED_RESULT = 6;
        public const short CMD_TASK_SOLVE_RESULT = 9;
        public const short CMD_PING_RESPONSE = 12;
        public const short CMD_SERVER_MESSAGE = 13;
        public const short CMD_COMPETITION_UPDATED = 14;
        public const short CMD_COMPETITION_CHOSED_RESULT = 22;
        public const short CMD_PICKUP_ITEM_RESULT = 27;
        public const short CMD_COMPETITION_FINISHED = 28;
        public const short CMD_ADD_ITEM = 29;
        public const short CMD_DISCONNECT = 33;
        public const short CMD_GET_ROBOT_DETAILS_SET_RESULT = 35;
        public const short CMD_CHUNK_STARTED = 100;
        public const short CMD_CHUNK_CONTINUED = 101;
        public const short CMD_UPDATE_ACTIVE_TASK = 207;
        public const short CONNECTION_SUCCESSFUL = 1000;
        public const short ERROR_NO_INTERNET = -1;
        public const short ERROR_PROTOCOL = -2;
        public const short CMD_TASK_CHOSED_RESULT = 104;


        /// <summary>
        /// Enqueueing runs before the derived constructor body. Fields a subclass sets, such as
        /// DefferedSolvesStatus._solves, are therefore assigned after the event is already in the
        /// queue.
        /// </summary>
        protected NetworkEvent()
        {
            NetworkManager.GetInstance().AddEvent(this);
        }

        /// <summary>
        /// Receives NetworkManager's buffer by ref; the handlers shown use it only to Notify
        /// listeners.
        /// </summary>
        public abstract void Handle(ref IBuffer buffer);
                

        /// <summary>
        /// Each factory returns the event it created, and callers may ignore it because the event
        /// is already queued.
        /// </summary>
        public static NoInternet NotifyNoConnectionToServer()
        {
            return new NoInternet();
        }

        public static ProtocolError NotifyProtocolError()
        {
            return new ProtocolError();
        }

        public static NetworkStatusConnected NotifyConnectedSuccessfuly()
        {
            return new NetworkStatusConnected();
        }

        public static DefferedSolvesStatus NotifySendingDefferedSolvesEnded(List<DefferedSolve> solves)
        {
            return new DefferedSolvesStatus(solves);
        }

        public static DefferedSolvesResult NotifyDeffertedSolvesOK()
        {
            return new DefferedSolvesResult();
        }
    }
}
