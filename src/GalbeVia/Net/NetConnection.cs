/*
 * Runs one TCP connection to the game server on a background thread and offers methods that build
 * and send the client's request packets. The constructor starts Loop at once. Loop connects with a
 * five-second timeout, performs the handshake inherited from Protocol and raises the connected
 * event, then reads, decrypts and dispatches server packets until Stop sets the stopped flag.
 * Request methods write a packet type number and named fields with SendTools, and SendSt encrypts
 * and frames them, so they need the AES key that only a finished handshake provides.
 * GenerateRsaKeys must run before a connection starts, because the handshake sends the shared RSA
 * public key.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;
using GalbeVia.Net;
using GalbeVia.Net.Data;
using GalbeVia.Net.Events;
using GalbeVia.Net.Events.ServerPackets;
using GalbeVia.Utils;

namespace GalbeVia.Net
{
    public class NetConnection : Protocol
    {
        static readonly NLog.Logger _log = NLog.LoggerFactory.GetLogger(nameof(NetConnection));
        /// <summary>
        /// Thread running Loop for this instance; Stop aborts it and clears this field.
        /// </summary>
        private Thread receiverThread;
        /// <summary>
        /// volatile because Stop sets it from another thread while Loop and IsConnected read it.
        /// </summary>
        private volatile bool stopped = false;
        /// <summary>
        /// Every receiver thread started by any instance, used here only for logged counts; Stop
        /// removes its own thread.
        /// </summary>
        static List<Thread> _threads = new List<Thread>();
        private NetConnection(string ip, int port) : base(ip, port)
        {
            // Background thread, so it does not keep the process alive; the socket is opened
            // inside Loop, so the constructor returns before any connection exists.
            receiverThread = new Thread(new ThreadStart(Loop)) { IsBackground = true };
            receiverThread.Start();
            receiverThread.Name = Guid.NewGuid().ToString();
            _threads.Add(receiverThread);
            _log.sbDebug($"New thread created with Guid: {receiverThread.Name}. Current threads count: {_threads.Count}");
        }

        private static NetConnection _instance = null;

        /// <summary>
        /// Lazy single instance: ip and port matter only on the first call, and later calls return
        /// the existing object whatever arguments they pass. InitNetConnection neither uses nor
        /// sets this instance.
        /// </summary>
        public static NetConnection GetInstance(string ip, int port)
        {
            if (_instance == null) _instance = new NetConnection(ip, port);
            return _instance;
        }

        public static void GenerateRsaKeys()
        {
            // rsa is static in Protocol, so one key pair is shared by every connection made
            // afterwards.
            rsa = new Crypto.RsaCrypt();
        }

        /// <summary>
        /// Creates a new connection on each call; on an exception it raises the matching network
        /// event and returns null, so callers must check the result.
        /// </summary>
        public static NetConnection InitNetConnection(string serverIp, int serverPort)
        {
            NetConnection connection = null;
            try
            {
                connection = new NetConnection(serverIp, serverPort);
            }
            catch (System.Net.Sockets.SocketException e)
            {
                _log.sbDebug($"Socket Exception: {e}");
                NetworkEvent.NotifyNoConnectionToServer();
            }
            catch (Exception e)
            {
                _log.sbDebug($"Net protocol Exception: {e}");
                NetworkEvent.NotifyProtocolError();
            }
            return connection;
        }    
        
        public static bool IsAvailableNetworkActive()
        {
            // Returns true only when some interface is up, is neither loopback nor tunnel, and has
            // both received and sent IPv4 bytes; for example, an interface that is up but has sent
            // 0 bytes does not count.
            if (!NetworkInterface.GetIsNetworkAvailable())
            {
                return false;
            }
            else
            {
                var interfaces = NetworkInterface.GetAllNetworkInterfaces();
                var query = interfaces
                    .Where(face => face.OperationalStatus == OperationalStatus.Up)
                    .Where(face => face.NetworkInterfaceType != NetworkInterfaceType.Loopback && face.NetworkInterfaceType != NetworkInterfaceType.Tunnel)
                    .Select(face => face.GetIPv4Statistics())
                    .Any(statistics => statistics.BytesReceived > 0 && statistics.BytesSent > 0);
                return query;
            }
        }    



        /// <summary>
        ///     Главный цикл сетевой подсистемы. Выполняет соединение, рукопожатие и постоянно работает,
        ///     слушая сервер.
        ///     Принимает пакеты сообщений от сервера и передает их на обработку.
        /// </summary>
        private void Loop()
        {
            _log.sbDebug($"{receiverThread.Name}: Starting loop");
            socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            bool handshake;
            try
            {
                // Waits at most 5000 ms for the connect; on timeout it reports no connection,
                // stops the NetworkManager and ends the thread without a handshake.
                var connectResult = socket.BeginConnect(ip, port, null, null);
                _log.sbDebug($"{receiverThread.Name}: Connection start");

                bool success = connectResult.AsyncWaitHandle.WaitOne(5000, true);

                if (!success)
                {
                    _log.sbDebug($"{receiverThread.Name}: Connection attempt: timeout");
                    NetworkEvent.NotifyNoConnectionToServer();
                    NetworkManager.GetInstance().Stop();
                    return;
                }

                // EndConnect throws if the connect failed; that and any handshake error fall to
                // the catch and count as a failed handshake.
                socket.EndConnect(connectResult);
                handshake = PerformHandshake();
            }
            catch (Exception e)
            {
                _log.sbDebug($"{receiverThread.Name}: Connection attempt: {e.Message}");
                handshake = false;
            }
            if (!handshake)
            {
                _log.sbDebug($"{receiverThread.Name}: Connection attempt: Cannot prefom handshake");
                NetworkEvent.NotifyNoConnectionToServer();
                NetworkManager.GetInstance().Stop();
                return;
            }

            _log.sbDebug($"{receiverThread.Name}: Connection succsessfully established");
            // Raised only after the AES key is set, so handlers of the connected event can send
            // requests at once.
            NetworkEvent.NotifyConnectedSuccessfuly();

            while (!stopped)
            {
                try
                {
                    // Each pass reads one length-prefixed frame, decrypts it with the session key
                    // and hands the plain bytes to ServerPacket.InitNewPacket.
                    var message = ReceiveMessage();
                    byte[] decryptedMessage = null;
                    decryptedMessage = aes.Decrypt(message);
                    ServerPacket.InitNewPacket(decryptedMessage);                               
                }
                catch (System.Net.Sockets.SocketException sEx)
                {
                    _log.sbDebug($"{receiverThread.Name}: Socket exception: {sEx}");
                    // A socket error after Stop, or one with the message "interrupted", ends the
                    // loop; any other error stops the NetworkManager and reports no connection,
                    // and the loop runs again while stopped is still false.
                    if (sEx.Message == "interrupted" || stopped)
                    {
                        NetworkManager.GetInstance().Stop();
                        break;
                    }
                    NetworkManager.GetInstance().Stop();
                    NetworkEvent.NotifyNoConnectionToServer();
                }
                catch (Exception e)
                {
                    _log.sbDebug($"{receiverThread.Name}:  Exception: {e}");
                    NetworkManager.GetInstance().Stop();
                    NetworkEvent.NotifyNoConnectionToServer();
                }
            }
        }

        public void Stop()
        {
            _log.sbDebug($"Stop the connection.");
            // Set before the socket is closed, so the receive error this causes in Loop is treated
            // as a shutdown and the loop exits.
            stopped = true;
            try
            {
                socket.Close();            
            }
            catch (Exception e)
            {
                _log.sbDebug($"Socket close exception: {e}");
            }
            // Each step has its own try, so a failure to close the socket does not skip removing
            // and aborting the thread.
            try
            {
                _log.sbDebug($"Stopping thread with guid: {receiverThread.Name}. Threads left: {_threads.Count}");
                _threads.Remove(receiverThread);
                receiverThread.Abort();
                receiverThread = null;            
            }
            catch (Exception e)
            {
                _log.sbDebug($"Exception while stopping thread : Exception: {e}");
            }
            _log.sbDebug($"Connection is successfully stopped");
        }

        public void ChoosedTask(int id_task)
        {
            var writer = new SendTools();
            writer.WritePacketType(37);
            writer.WriteInteger("chosenTask", id_task);

            SendSt(writer);
        }

        public void Login(string login, string password)
        {
            var writer = new SendTools();
            writer.WritePacketType(1);
            writer.WriteString("login", login);
            writer.WriteString("password", password);
            // Besides the credentials, the login packet carries the device identifier, the
            // application version and the platform name.
            writer.WriteString("hwid", UnityEngine.SystemInfo.deviceUniqueIdentifier);
            writer.WriteString("version", Configs.versionApplication);
            writer.WriteString("runPlatform", UnityEngine.Application.platform.ToString());

            SendSt(writer);
        }

        public void Login(string promocode)
        {
            var writer = new SendTools();
            // Promocode login is its own packet type and carries no password.
            writer.WritePacketType(35);
            writer.WriteString("promocode", promocode);
            writer.WriteString("hwid", UnityEngine.SystemInfo.deviceUniqueIdentifier);
            writer.WriteString("version", Configs.versionApplication);
            writer.WriteString("runPlatform", UnityEngine.Application.platform.ToString());

            SendSt(writer);
        }

        public void ChoseCompetition(int competitionId)
        {
            var writer = new SendTools();
            writer.WritePacketType(4);
            writer.WriteInteger("chosenCompetition", competitionId);
            SendSt(writer);
        }

        public void GetTaskWithId(int taskId)
        {
            var writer = new SendTools();
            writer.WritePacketType(37);
            writer.WriteInteger("taskId", taskId);
            SendSt(writer);
        }

        public void SendSolveForTask(int taskId, string solve, int quants, int energy, double degreeOfSuccess = 1.0f, int nextTaskId = -1, string data = "")
        {
            // The solve is first recorded under a control value derived from the task id, both in
            // the NetworkManager pool and in UserData storage, so it is kept even when it cannot
            // be sent now.
            var control = DefferedSolve.GenerateControl(taskId);
            var solveToSend = new DefferedSolve(control, NetworkManager.GetInstance().Login, taskId, solve, quants, energy, NetworkManager.GetInstance().CompetitionId, NetworkManager.GetServerTime(), degreeOfSuccess);
            NetworkManager.GetInstance().SolvesPool.Add(control, solveToSend);
            UserData.AddSolveToStorage(control, solveToSend);

            var writer = new SendTools();
            writer.WritePacketType(8);
            writer.WriteInteger("taskId", taskId);
            writer.WriteString("solve", solve);
            writer.WriteInteger("quants", quants);
            writer.WriteInteger("energy", energy);
            writer.WriteByteArray("control", control);
            writer.WriteFloat("degreeOfSuccess", degreeOfSuccess);
            // Optional fields are written only when set: nextTaskId when it is not -1, and data,
            // compressed, when it is not empty.
            if (nextTaskId != -1)
            {
                writer.WriteInteger("nextTaskId", nextTaskId);
            }
            if(data != String.Empty)
            {
                data = CompressorString.CompressString(data);
                writer.WriteString("data", data);
            }        
            // When not connected, nothing is sent and only the no-connection event is raised; the
            // stored solve stays in both places.
            if (IsConnected())
            {
                SendSt(writer);
            }
            else
            {
                NetworkEvent.NotifyNoConnectionToServer();
            }
        }    
        
        public void SendAttempt(int taskId, string solve, int quants, int energy, double degreeOfSuccess)
        {
            var writer = new SendTools();
            writer.WritePacketType(25);
            writer.WriteInteger("taskId", taskId);
            writer.WriteString("solve", solve);
            writer.WriteInteger("quants", quants);
            writer.WriteInteger("energy", energy);
            writer.WriteFloat("degreeOfSuccess", degreeOfSuccess);

            SendSt(writer);
        }

        public void LogoutAndCloseConnection()
        {
            var writer = new SendTools();
            writer.WritePacketType(10);
            // A failed logout send is only logged, and Stop always runs afterwards, closing the
            // socket and ending the receiver thread.
            try
            {
                SendSt(writer);
            }
            catch (Exception e)
            {
                _log.sbDebug(e.Message);
            }
            Stop();
        }

        public void GetCompetitionsList()
        {
            var writer = new SendTools();
            writer.WritePacketType(18);
            SendSt(writer);
        }

        public void GetTaskset()
        {
            var writer = new SendTools();
            writer.WritePacketType(23);
            SendSt(writer);
        }

        public void Ping()
        {
            var writer = new SendTools();
            writer.WritePacketType(11);
            SendSt(writer);
        }

        public bool IsConnected()
        {
            // Reports false after Stop even if the socket object still exists.
            if (socket == null || stopped) return false;
            return socket.Connected;
        }

        /// <summary>
        ///     Запрос предмета у сервера. В ответ сервер присылает кол-во новых предметов.
        /// </summary>
        /// <param name="itemId">идентификатор предмета</param>
        /// <param name="count">количество забираемых предметов</param>
        /// <returns>контрольное число</returns>
        public int PickupItem(int itemId, int count)
        {
            // The control is a random value from 0 up to Int32.MaxValue, excluded; it is sent with
            // the request and returned to the caller.
            var control = UnityEngine.Random.Range(0, Int32.MaxValue);
            var writer = new SendTools();
            writer.WritePacketType(26);
            writer.WriteInteger("itemId", itemId);
            writer.WriteInteger("count", count);
            writer.WriteInteger("control", control);
            SendSt(writer);
            return control;
        }

        /// <summary>
        ///     Используется для того, чтобы своить задаче рейтинг.
        /// </summary>
        /// <param name="taskId">Идентификатор задачи</param>
        /// <param name="rate">Рейтинг задачи</param>
        public void RateTask(int taskId, int rate)
        {
            var writer = new SendTools();
            writer.WritePacketType(30);
            writer.WriteInteger("taskId", taskId);
            writer.WriteInteger("rate", rate);
            SendSt(writer);
        }

        public void SetJsonMap(int taskId, string json)
        {
            var writer = new SendTools();
            writer.WritePacketType(31);
            writer.WriteInteger("taskId", taskId);
            writer.WriteString("json", json);
            SendSt(writer);
        }

        public void SetProbeUserInfo(string lastName, string firstName, string secondName)
        {
            var writer = new SendTools();
            writer.WritePacketType(32);
            // Parameters arrive as last, first and second name but are written as first, second,
            // last; each goes under its own field name.
            writer.WriteString("firstName", firstName);
            writer.WriteString("secondName", secondName);
            writer.WriteString("lastName", lastName);
            SendSt(writer);
        }

        public void GetRobotDetailsSet()
        {
            var writer = new SendTools();
            writer.WritePacketType(34);
            SendSt(writer);
        }
    }
}
