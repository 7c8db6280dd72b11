/*
 * Background sender for solves saved while offline. The constructor fills in the server address if
 * none was given, takes the solves out of NetworkManager's SolvesPool and starts a thread. Send
 * connects, performs the handshake, then sends the solves one by one, waiting for each result
 * packet before sending the next. Replies are tracked by control bytes, so any solve still
 * unanswered when an error stops the loop is reported back as remaining.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading;
using GalbeVia.Net.Data;
using GalbeVia.Net.Events;
using GalbeVia.Net.Events.ServerPackets;
using GalbeVia.Utils;

namespace GalbeVia.Net
{
    /// <summary>
    /// Отправка сохранённых решений по отдельному соединению в своём потоке: рукопожатие, затем на
    /// каждое решение пакет 24 и ответ сервера 9 (result, taskId, control), который обрабатывается
    /// как TaskSolveResult: решение удаляется из хранилища. В конце - NotifyDeffertedSolvesOK(), если
    /// ответ пришёл на все, иначе NotifySendingDefferedSolvesEnded с оставшимися (DefferedSolvesStatus
    /// вернёт их в SolvesPool).
    /// </summary>
    public class DefferedSolvesSender : Protocol
    {
        private static readonly NLog.Logger _log = NLog.LoggerFactory.GetLogger(nameof(DefferedSolvesSender));
        /// <summary>
        /// Static, so it refers only to the most recently started sender thread.
        /// </summary>
        public static Thread _thisThread;
        /// <summary>
        /// Sent in list order; the constructor keeps the caller's list without copying it.
        /// </summary>
        private readonly List<DefferedSolve> _solves;

        public DefferedSolvesSender(string ip, int port, List<DefferedSolve> solves) : base(ip, port)
        {
            _solves = solves;
            // До первого подключения (главное меню при запуске) адрес у NetworkManager не задан.
            if (string.IsNullOrEmpty(ip))
            {
                var address = DataChannel.GetServerConnectionData();
                this.ip = address.Ip;
                this.port = address.Port;
            }
            foreach (var solve in solves)
            {
                // The pool no longer holds these solves while this sender works on them. Unsent
                // ones come back through the final notification.
                NetworkManager.GetInstance().SolvesPool.Remove(solve.GetControl());
            }
            // A background thread does not keep the process alive on exit.
            _thisThread = new Thread(new ThreadStart(Send)) { IsBackground = true, Name = "DefferedSolvesSender" };
            _thisThread.Start();
        }

        private void Send()
        {
            // ByteArrayComparer matches byte arrays by content, so the control read from a reply
            // finds the entry keyed by the solve's own array.
            var left = new Dictionary<byte[], DefferedSolve>(new ByteArrayComparer());
            foreach (var solve in _solves)
            {
                left[solve.GetControl()] = solve;
            }
            try
            {
                socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                var connectResult = socket.BeginConnect(ip, port, null, null);
                // The connection waits at most 5000 ms. A timeout is raised as a SocketException
                // and reaches the catch below like any other failure.
                if (!connectResult.AsyncWaitHandle.WaitOne(5000, true))
                {
                    throw new SocketException((int) SocketError.TimedOut);
                }
                socket.EndConnect(connectResult);
                PerformHandshake();

                foreach (var solve in _solves)
                {
                    SendSt(GetPacket(solve));
                    var answer = ReceiveSolveResult();
                    var control = answer.packetVariables["control"].GetByteArray();
                    _log.sbDebug($"Deffered solve for task {answer.packetVariables["taskId"].GetInt()}: result {answer.packetVariables["result"].GetInt()}");
                    // Removal uses the control from the reply, so a reply for another solve
                    // removes that solve instead. An unknown control changes nothing.
                    left.Remove(control);
                    // Из хранилища (PlayerPrefs) решение убирает TaskSolveResult в главном потоке.
                    new TaskSolveResult(NetworkEvent.CMD_TASK_SOLVE_RESULT, answer);
                }
            }
            catch (Exception e)
            {
                // Any failure stops the loop, and solves not yet answered stay in left.
                _log.sbDebug($"Sending deffered solves stopped: {e.Message}");
            }
            try
            {
                // Close can throw, for example when the socket was never assigned. The exception
                // is swallowed so the notifications below always run.
                socket.Close();
            }
            catch (Exception)
            {
            }

            _log.sbDebug($"Deffered solves sent: {_solves.Count - left.Count} of {_solves.Count}");
            // Example: with 5 solves and a failure after the 3rd reply, the other 2 are passed to
            // NotifySendingDefferedSolvesEnded.
            if (left.Count == 0)
            {
                NetworkEvent.NotifyDeffertedSolvesOK();
            }
            else
            {
                NetworkEvent.NotifySendingDefferedSolvesEnded(new List<DefferedSolve>(left.Values));
            }
        }

        private static SendTools GetPacket(DefferedSolve solve)
        {
            var writer = new SendTools();
            // Each field is written under a name and in a fixed order. The control goes along so
            // the reply can be matched to the solve.
            writer.WritePacketType(SendTools.CMD_DEFFERED_SOLVED);
            writer.WriteString("login", solve.GetLogin());
            writer.WriteInteger("taskId", solve.GetTaskId());
            writer.WriteString("solve", solve.GetSolve());
            writer.WriteInteger("quants", solve.GetQuants());
            writer.WriteInteger("energy", solve.GetEnergy());
            writer.WriteInteger("competitionId", solve.GetCompetitionId());
            writer.WriteLong("solveTime", solve.GetSolveTime());
            writer.WriteFloat("degreeOfSuccess", solve.GetDegreeOfSuccess());
            writer.WriteByteArray("control", solve.GetControl());
            return writer;
        }

        /// <summary>
        /// Ответ 9 на отправленное решение; остальные пакеты сервера здесь пропускаются.
        /// </summary>
        private ReceiveTools ReceiveSolveResult()
        {
            // Blocks until a result packet arrives, discarding other decrypted packets unread. It
            // leaves without a result only through an exception from ReceiveMessage or Decrypt.
            while (true)
            {
                var answer = new ReceiveTools(aes.Decrypt(ReceiveMessage()));
                if (answer.GetVarType() == NetworkEvent.CMD_TASK_SOLVE_RESULT)
                {
                    return answer;
                }
            }
        }
    }
}
