/*
 * Holds one task solution as a FullSerializer-serializable record. The constructor fills its
 * fields once and getters read them back. GenerateControl builds a fixed 20-byte control block
 * from the current account, task, competition and server time.
 */
using System;
using FullSerializer;
using NLog;

namespace GalbeVia.Net.Data
{
    [Serializable]
    public class DefferedSolve
    {
        private static readonly Logger _log = LoggerFactory.GetLogger(typeof(DefferedSolve).Name);
        [fsProperty] private readonly int _competitionId;
        [fsProperty] private readonly byte[] _control;
        [fsProperty] private readonly double _degreeOfSuccess;
        [fsProperty] private readonly int _energy;
        [fsProperty] private readonly string _login;
        [fsProperty] private readonly int _quants;
        [fsProperty] private readonly string _solve;
        [fsProperty] private readonly long _solveTime;
        [fsProperty] private readonly int _taskId;

        /// <summary>
        /// Leaves every field at its default value: null, 0 or 0.0.
        /// </summary>
        public DefferedSolve()
        {
        }

        /// <summary>
        /// When omitted, degreeOfSuccess defaults to 1.0. The control array and the strings are
        /// stored as given, not copied.
        /// </summary>
        public DefferedSolve(byte[] control, string login, int taskId, string solve, int quants, int energy, int competitionId, long solveTime, double degreeOfSuccess = 1.0)
        {
            _control = control;
            _login = login;
            _taskId = taskId;
            _solve = solve;
            _quants = quants;
            _energy = energy;
            _competitionId = competitionId;
            _solveTime = solveTime;
            _degreeOfSuccess = degreeOfSuccess;
        }

        public byte[] GetControl()
        {
            return _control;
        }

        public string GetLogin()
        {
            return _login;
        }

        public int GetTaskId()
        {
            return _taskId;
        }

        public string GetSolve()
        {
            return _solve;
        }

        public int GetQuants()
        {
            return _quants;
        }

        public int GetEnergy()
        {
            return _energy;
        }

        public int GetCompetitionId()
        {
            return _competitionId;
        }

        public long GetSolveTime()
        {
            return _solveTime;
        }

        public double GetDegreeOfSuccess()
        {
            return _degreeOfSuccess;
        }

        /// <summary>
        /// Packs the account id (4 bytes), task id (4), current competition id (4) and server time
        /// (8), exactly filling the 20-byte buffer, so a reader must take them in this order. It
        /// reads global state from NetworkManager and GameManager at call time.
        /// </summary>
        public static byte[] GenerateControl(int taskId)
        {
            var buf = new ByteBuffer(20);
            buf.PutInt(NetworkManager.GetInstance().AccountId);
            buf.PutInt(taskId);
            buf.PutInt(GameManager.UserDataRepository.GetCurrentCompetition().GetId());
            buf.PutLong(NetworkManager.GetServerTime());
            return buf.Array();
        }
    }
}
