/*
 * Unity singleton component that fronts the network connection. Its request methods log and
 * forward to a NetConnection, while network events arrive through AddEvent under a lock and are
 * handled in Update. It also runs a ping watchdog, which the connected event starts as repeating
 * SendPing calls. A timed reconnect cycle is driven by RequestReconnect, Update and Reconnect, and
 * deferred solves are resent through DefferedSolvesSender. Init must supply the buffer and Connect
 * must create _net before requests, because request methods call _net without a null check.
 */
using System;
using System.Collections.Generic;
using DefaultNamespace.Source;
using UnityEngine;
using Assets.Scripts.Network.GalbeVia.Net.Events.NetworkStatus;
using GalbeVia.Net;
using GalbeVia.Net.Crypto;
using GalbeVia.Net.Data;
using GalbeVia.Net.Events;
using GalbeVia.Utils;
using NLog;

namespace GalbeVia
{
    public class NetworkManager : MonoBehaviour, ISource
    {
        private static readonly Logger _log = LoggerFactory.GetLogger(typeof(NetworkManager).Name);

        /// <summary>
        /// Shared by AddEvent and HandleEventsInPool, and both take its lock around Enqueue and
        /// Dequeue.
        /// </summary>
        private volatile Queue<NetworkEvent> _events = new Queue<NetworkEvent>();

        /// <summary>
        /// Byte-array keys compare through ByteArrayComparer instead of by reference.
        /// </summary>
        public volatile System.Collections.Generic.Dictionary<byte[], DefferedSolve> SolvesPool =
            new System.Collections.Generic.Dictionary<byte[], DefferedSolve>(new ByteArrayComparer());

        public static int ConnectionTryNumber = 0;
        private static NetworkManager _instance;

        public const int PingTimeoutMilliseconds = 20 * 1000;
        public const int PingIntervalSeconds = 1;
        /// <summary>
        /// Minimum gap between reconnect attempts checked in Update; with _lastReconnectTime at
        /// 100000 the next attempt runs once the clock passes 108000.
        /// </summary>
        public const int ReconnectTimeoutMilliseconds = 8000;

        /// <summary>
        /// Set by SendSolveForTask and cleared by NoInternet, which then raises
        /// on_NoConnection_VictoryGame.
        /// </summary>
        public static bool IsWaitResultSolve;

        /// <summary>
        /// Set when NoInternet has shown its popup; cleared by the connected event and by
        /// CheckDefferedSolves.
        /// </summary>
        public static bool IsNoConnectionNotified;
        public static volatile string Hwid;

        private IBuffer _buffer;

        private System.Collections.Generic.Dictionary<string, DefferedSolve> _defferedSolves;
        /// <summary>
        /// While _isReconnecting is true Authorization skips creating a temp session. While
        /// _isWaitingForReconnect is true Update calls Reconnect on the timed cycle.
        /// </summary>
        private volatile bool _isReconnecting = false;
        private volatile bool _isWaitingForReconnect = false;
        /// <summary>
        /// Unix milliseconds of the last recorded ping reply; SendPing treats more than 40000 ms
        /// since then as a lost connection.
        /// </summary>
        private long _lastPingReceivedTime;

        private long _lastPingSendedTime;
        private long _lastReconnectTime;
        private volatile NetConnection _net;
        private string _password;

        public volatile int AccountId;

        public volatile bool IsCompetitionSelected = false;
        public volatile bool IsGetTaskSet = false;
        public volatile bool IsLogined = false;
        public bool isLogout = false;

        public volatile bool IsStopped = false;
        public volatile int ServerTimeDifference;
        public int DefferedSolvesCount { get; private set; }
        public string Login { get; private set; }
        public int CompetitionId { get; private set; }
        public string ServerIp { get; private set; }
        public int ServerPort { get; private set; }
        /// <summary>
        /// Must run before events are handled, because HandleEventsInPool and SendPing use _buffer.
        /// </summary>
        public void Init(ref IBuffer buffer)
        {
            _buffer = buffer;
        }

        public void Connect(string serverIp, int serverPort)
        {
            ServerIp = serverIp;
            ServerPort = serverPort;
            Connect();
        }

        /// <summary>
        /// Credentials are stored even when empty, so AuthorizeLastAccount can log in again; the
        /// empty case is only logged, not rejected.
        /// </summary>
        public void Authorization(string login, string password)
        {
            if (String.IsNullOrEmpty(login) || String.IsNullOrEmpty(password))
            {
                _log.sbDebug("Login or password is empty!");
            }
            else
            {
                _log.sbDebug("Sending packet: Authorization: " + login + "(Is reconnect: " + IsReconnecting() + ")");
            }
			

            Login = login;
            _password = password;
            isLogout = false;
            // The temporary local session is created on a first login only and is skipped during a
            // reconnect.
            if (!IsReconnecting())
            {
                LocalCompetitionStorage.GetInstance().CreateTempSession(login, password);
            }
            _net.Login(login, password);
        }

        public void GetCompetitionsList()
        {
            _log.sbDebug("Sending packet: GetCompetitionList (Is reconnect " + IsReconnecting() + ")");
            _net.GetCompetitionsList();
        }

        public void ChoseCompetition(int competitionId)
        {
            _log.sbDebug("Send packet: ChoseCompetition ID: " + competitionId + " (Is reconnect " + IsReconnecting() +
                         ")");
            CompetitionId = competitionId;
            _net.ChoseCompetition( competitionId);
        }

        public void GetTaskset()
        {
            _log.sbDebug("Sending packet: GetTaskSet");
            _net.GetTaskset();
        }

        public void GetTaskWithId(int taskId)
        {
            _log.sbDebug("Geting task: " + taskId);
            _net.GetTaskWithId(taskId);
        }

        public void SendSolveForTask(int id, string solve, int quants, int energy, double degreeOfSuccess = 1, string statusPlayer = "", int nextTaskId = -1, string data = "")
        {
            _log.sbDebug("Sending packet: SolveForTask: " +
                         "ID: " + id + "\n" +
                         "\tsolve: " + solve + "\n" +
                         "\tquants: " + quants + "\n" +
                         "\tenergy: " + energy + "\n" +
                         "\tDOS: " + degreeOfSuccess);
            // While this flag is set, NoInternet suppresses its popup outside the menus and
            // reports the solve as unconfirmed.
            IsWaitResultSolve = true;
            _net.SendSolveForTask(id, solve, quants, energy, degreeOfSuccess, nextTaskId, data);
        }


        /// <summary>
        /// The logout is sent before Stop, and _net is nulled after it, so IsConnected then returns
        /// false and a running SendPing raises on_Connect_FAIL and cancels itself. isLogout lets
        /// NoInternet skip one popup.
        /// </summary>
        public void LogoutAndCloseConnection()
        {
            _log.sbDebug("Send packet: Logout");
            _net.LogoutAndCloseConnection();
            Stop();
            _net = null;

            isLogout = true;
        }

        public bool IsConnected()
        {
            return _net != null && _net.IsConnected();
        }

        public void ChoosedTask(int id_task)
        {
            _log.sbDebug("Send packet: ChoosedTask: " + id_task);
            _net.ChoosedTask(id_task);
        }

        public void SetRateTask(int taskId, int rate)
        {
            _log.sbDebug("Sending rate task packet: ID:" + taskId + ", rate: " + rate);
            _net.RateTask(taskId, rate);
        }
        


        /// <summary>
        /// Lazy lookup that reuses the scene's component or creates a new GameObject carrying one;
        /// Start also assigns _instance.
        /// </summary>
        public static NetworkManager GetInstance()
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<NetworkManager>();
                if (_instance == null)
                {
                    _instance = new GameObject("NetworkManager").AddComponent<NetworkManager>();
                }
            }

            return _instance;
        }

        /// <summary>
        /// Routes on_SendDefferedSolves, raised by the question CheckDefferedSolves shows, to
        /// SendDefferedSolves, and shows a success popup on on_SendDefferedSolves_Ok.
        /// </summary>
        public void AwakeInitial()
        {
            GameManager.GlobalBuffer.Subscribe(keyEvents.on_SendDefferedSolves,
                (data) => { SendDefferedSolves(); });

            GameManager.GlobalBuffer.Subscribe(keyEvents.on_SendDefferedSolves_Ok, (data) =>
            {
                PopUpWindow.instane.ShowTextMessage("<color=green>Успешно отправлено</color>", PopUpWindow.AligmentWindow.rightUp);
            });
        }
        void Start()
        {
            _instance = this;
            NetConnection.GenerateRsaKeys();
            isLogout = false;
        }

        /// <summary>
        /// Loads stored unsent solves into _defferedSolves for SendDefferedSolves and asks the user
        /// only when there is at least one.
        /// </summary>
        public void CheckDefferedSolves()
        {
            _defferedSolves = UserData.ReadDefferedSolvesFromStorage();
            DefferedSolvesCount = _defferedSolves.Count;
            IsNoConnectionNotified = false;
            if (DefferedSolvesCount != 0)
            {
                UIShowMessage.ShowQuestionMessage("Внимание",
                    "Найдено неотправленных решений: " + DefferedSolvesCount + ". Отправить?",
                    keyEvents.on_SendDefferedSolves, keyEvents.none);
            }
        }

        /// <summary>
        /// Only ServerIp is checked. Each call counts a try and replaces _net with a new
        /// connection.
        /// </summary>
        public void Connect()
        {
            if (null == ServerIp)
                throw new Exception("server ip or port isn't initialized");


            _log.sbDebug("Connection to " + ServerIp + ":" + ServerPort);

            // Stop also runs FinishReconnection and sets IsStopped, so the next Update cancels
            // repeating invokes such as SendPing until the connected event restarts them.
            if (IsConnected())
            {
                _log.sbDebug("Connection to " + ServerIp + ":" + ServerPort + " already established");
                Stop();
            }
            ConnectionTryNumber++; //счетчик подключений
            isLogout = false;
            _log.sbDebug("Starting to initialize connection");
            _net = NetConnection.InitNetConnection(ServerIp, ServerPort);
            _lastPingSendedTime = CurrentUnixTime();
        }

        public static long CurrentUnixTime()
        {
            return (long) (DateTime.UtcNow -
                           new DateTime(1970, 1, 1)).TotalSeconds;
        }

        public static long CurrentTimeMillis()
        {
            return (long) (DateTime.UtcNow -
                           new DateTime(1970, 1, 1)).TotalMilliseconds;
        }

        /// <summary>
        /// Local UTC Unix seconds plus ServerTimeDifference; for example, 1000 + 5 = 1005.
        /// </summary>
        public static long GetServerTime()
        {
            return (long) (DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds +
                   GetInstance().ServerTimeDifference;
        }

        /// <summary>
        /// Based on local DateTime.Now, not UTC, shifted by the same difference.
        /// </summary>
        public static DateTime GetServerDateTime()
        {
            return DateTime.Now.AddSeconds(GetInstance().ServerTimeDifference);
        }

        /// <summary>
        /// Called repeatedly through InvokeRepeating. With _net null it raises on_Connect_FAIL and
        /// cancels itself. After more than 40000 ms without a reply it posts a NoInternet event and
        /// stops both _net and the repeating calls. Once at least 1000 ms have passed since the
        /// last reply it sends a ping; with the last reply at 5000, a clock of 6200 sends and 5800
        /// does not.
        /// </summary>
        private void SendPing()
        {
            if (null == _net)
            {
                try
                {
                    _buffer.Notify(keyEvents.on_Connect_FAIL, null);
                    CancelInvoke();
                    return;
                }
                catch (Exception)
                {
                }
            }

            if (_lastPingReceivedTime + 40000 < CurrentTimeMillis())
            {
                NetworkEvent.NotifyNoConnectionToServer();
                try
                {
                    _net.Stop();
                    CancelInvoke();
                }
                catch (Exception)
                {
                }
            }

            if (CurrentTimeMillis() >= _lastPingReceivedTime + 1000)
            {
                _lastPingSendedTime = CurrentTimeMillis();
                if (_net != null)
                {
                    _net.Ping();
                }
            }
        }

        /// <summary>
        /// An empty promocode throws. Fixed Login and password values are stored so the reconnect
        /// path has credentials.
        /// </summary>
        public void Authorization(string promocode)
        {
            _log.Debug("Send packet: Authorization promocode");
            if (String.IsNullOrEmpty(promocode))
            {
                _log.Error("Promocode is empty!");
                throw new Exception();
            }
            Login = "promo_user";
            _password = "<PROMO_PASSWORD>";
            _net.Login(promocode);
        }

        /// <summary>
        /// Clears reconnect state first, which may resend pooled solves, then stops _net. Any
        /// exception from _net.Stop, including one caused by a null _net, is logged and ignored.
        /// </summary>
        public void Stop()
        {
            FinishReconnection();
            try
            {
                _log.sbDebug("Stop: Stopping net connection");
                _net.Stop();
            }
            catch (Exception e)
            {
                _log.sbDebug("Stop: Exception:" + e);
            }

            try
            {
                IsStopped = true;
            }
            catch (Exception)
            {
            }
        }

        public void ChoseLastCompetition()
        {
            _log.sbDebug("Reconnect: ChoseLastCompetetion: " + CompetitionId);
            _net.ChoseCompetition(CompetitionId);
        }

        /// <summary>
        /// Hwid is taken from the device identifier on first use. Solves loaded by
        /// CheckDefferedSolves are copied into a list and passed to a new DefferedSolvesSender for
        /// the current server; nothing is sent if none were loaded.
        /// </summary>
        public void SendDefferedSolves()
        {
            _log.sbDebug("Send deffered solves");

            if (Hwid == null)
            {
                Hwid = SystemInfo.deviceUniqueIdentifier;
            }

            

            if (_defferedSolves != null && _defferedSolves.Count > 0)
            {
                new DefferedSolvesSender(ServerIp, ServerPort, new List<DefferedSolve>(_defferedSolves.Values));
            }
        }

        /// <summary>
        /// Runs every frame. A pending stop cancels invokes and ends the frame; otherwise Reconnect
        /// runs at most once per ReconnectTimeoutMilliseconds while waiting, and queued events are
        /// then handled. Any exception stops and drops _net.
        /// </summary>
        private void Update()
        {
            try
            {
                if (IsStopped)
                {
                    CancelInvoke();
                    IsStopped = false;
                    return;
                }
                if (_isWaitingForReconnect && _lastReconnectTime + ReconnectTimeoutMilliseconds < CurrentTimeMillis())
                {
                    _lastReconnectTime = CurrentTimeMillis();
                    Reconnect();
                }

                HandleEventsInPool();
            }
            catch (Exception e)
            {
                _log.Error(e.ToString());
                if (_net != null)
                {
                    _net.Stop();
                }
                _net = null;
            }
        }

        /// <summary>
        /// Each Dequeue holds the lock only briefly, and Handle runs outside it on the Update
        /// thread.
        /// </summary>
        private void HandleEventsInPool()
        {
            while (_events.Count > 0)
            {
                NetworkEvent e;
                lock (_events) e = _events.Dequeue();
                e.Handle(ref _buffer);
            }
        }

        /// <summary>
        /// On quit, stops the connection and aborts any running deferred-solve sender thread,
        /// ignoring abort errors.
        /// </summary>
        private void OnApplicationQuit()
        {
            if (_net != null)
            {
                Stop();
            }

            _net = null;
            if (DefferedSolvesSender._thisThread != null)
            {
                try
                {
                    DefferedSolvesSender._thisThread.Abort();
                }
                catch (Exception)
                {
                }
                DefferedSolvesSender._thisThread = null;
            }
        }

        /// <summary>
        /// Called from NetworkEvent's constructor.
        /// </summary>
        public void AddEvent(NetworkEvent e)
        {
            lock (_events) _events.Enqueue(e);
        }

        public long GetLastPingSendedTime()
        {
            return _lastPingSendedTime;
        }

        public void SetLastPingReceivedTime(long newTime)
        {
            _lastPingReceivedTime = newTime;
        }

        /// <summary>
        /// If already connected, only clears both flags. Otherwise it stops the old connection and
        /// the repeating invokes. Without a stored Login it marks a reconnect but stops waiting, so
        /// no further timed attempts follow. With a Login it calls Connect and stops waiting only
        /// if that connected at once; otherwise Update retries after the timeout.
        /// </summary>
        private void Reconnect()
        {
            if (IsConnected())
            {
                _isReconnecting = false;
                _isWaitingForReconnect = false;
                return;
            }

            if (_net != null)
            {
                _net.Stop();
            }
            try
            {
                CancelInvoke();
            }
            catch (Exception)
            {
            }

            _log.sbDebug("Reconnect: Start.");
            if (String.IsNullOrEmpty(Login))
            {
                _isReconnecting = true;
                _isWaitingForReconnect = false;
            }
            else
            {
                _isReconnecting = true;
                Connect();
                if (IsConnected())
                {
                    _isWaitingForReconnect = false;
                }
            }
        }

        /// <summary>
        /// Because _isReconnecting is still true here, Authorization creates no new temp session.
        /// </summary>
        public void AuthorizeLastAccount()
        {
            _log.sbDebug("Reconnect: Authorize last account");
            Authorization(Login, _password);
        }

        /// <summary>
        /// Without a stored Login, waiting is turned off so Update never retries. Otherwise a timed
        /// retry is armed unless a reconnect is already in progress.
        /// </summary>
        public void RequestReconnect()
        {
            if (String.IsNullOrEmpty(Login))
            {
                _log.sbDebug("Reconnect: ISRECONNECTING is now TRUE");
                _isReconnecting = true;
                _isWaitingForReconnect = false;
            }
            else if (!IsReconnecting())
            {
                _log.sbDebug("Reconnect: ISWAITINGFORRECONNECT is now TRUE");
                _isWaitingForReconnect = true;
            }
        }

        public bool IsReconnecting()
        {
            return _isReconnecting;
        }

        /// <summary>
        /// Called from Stop. Solves in SolvesPool, which DefferedSolvesStatus refills with unsent
        /// items, go to a new DefferedSolvesSender, and the pool is not emptied here. Both
        /// reconnect flags are then reset.
        /// </summary>
        public void FinishReconnection()
        {
            if (_isReconnecting)
            {
                _log.sbDebug("Reconnect: finish.");
            }

            if (SolvesPool.Count > 0)
            {
                _log.sbDebug("Reconnect: Starting to send deffered solves");
                var solveListTmp = new List<DefferedSolve>(SolvesPool.Values);

                new DefferedSolvesSender(ServerIp, ServerPort, solveListTmp);
            }

            _isWaitingForReconnect = false;
            _isReconnecting = false;
        }

        public void SendAttempt(int taskId, string solve, int quants, int energy, double degreeOfSuccess)
        {
            _log.sbDebug("Send packet: Attempt. Task ID: " + taskId + ", \n\tsolve: " + solve +
                         ",\n\tquants: " + quants + ",\n\tenergy: " + energy + ",\n\tDOS: " + degreeOfSuccess);
            _net.SendAttempt(taskId, solve, quants, energy, degreeOfSuccess);
        }

        public int PickupItem(int itemId, int count)
        {
            return _net.PickupItem(itemId, count);
        }

        public void SetJsonMap(int taskId, string json)
        {
            _net.SetJsonMap(taskId, json);
        }

        public void SetProbeUserInfo(string lastName, string firstName, string secondName)
        {
            _net.SetProbeUserInfo(lastName, firstName, secondName);
        }

        public void GetRobotDetailsSet()
        {
            _net.GetRobotDetailsSet();
        }

        /// <summary>
        /// Unlike Stop, this leaves reconnect state and IsStopped alone and just stops and drops
        /// _net.
        /// </summary>
        public void CryticalStop()
        {
            try
            {
                _net.Stop();
            }
            catch (Exception)
            {
            }

            _net = null;
        }
    }
}
