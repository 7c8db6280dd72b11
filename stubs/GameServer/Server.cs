// Stand-in for the game server: listens on 127.0.0.1, one thread per client, answers the game's packets from
// its data file, and takes console commands (message, disconnect, item, status, quit).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace GameServer
{
    public sealed class Server
    {
        public const int DefaultPort = 24300;

        /// <summary>The data in use; a test may change it (e.g. ClientVersion) before the clients log in.</summary>
        public ServerData Data { get; }
        /// <summary>The port listened on (after Start; Start(0) picks a free one).</summary>
        public int Port { get; private set; }
        /// <summary>Where the one-line packet log goes (the console by default; null = silent).</summary>
        public Action<string> Log { get; set; } = Console.WriteLine;
        /// <summary>A message whose plain bytes exceed this goes out as chunks (types 100/101) of at most this size.</summary>
        public int MaxChunkBytes { get; set; } = 60000;

        private readonly object _lock = new object();
        private readonly List<Client> _clients = new List<Client>();
        private readonly List<StoredSolve> _solutions = new List<StoredSolve>();
        private readonly List<StoredSolve> _attempts = new List<StoredSolve>();
        private TcpListener _listener;
        private Thread _acceptThread;
        private int _nextClientId;
        // The client keeps half-received chunk groups by message id in a static table, so ids never repeat.
        private static int _nextMessageId = new Random().Next(1, 1 << 30);

        /// <summary>Loads the data file (default: data.json next to the program).</summary>
        public Server(string dataFile = null)
            : this(ServerData.Load(dataFile ?? Path.Combine(AppContext.BaseDirectory, "data.json"))) { }

        public Server(ServerData data) { Data = data ?? throw new ArgumentNullException(nameof(data)); }

        /// <summary>Solutions stored from packets 8 and 24 (with the result sent back), oldest first.</summary>
        public IReadOnlyList<StoredSolve> Solutions { get { lock (_lock) return _solutions.ToList(); } }
        /// <summary>Attempts stored from packet 25, oldest first.</summary>
        public IReadOnlyList<StoredSolve> Attempts { get { lock (_lock) return _attempts.ToList(); } }
        /// <summary>Logins of the connected clients that have logged in.</summary>
        public IReadOnlyList<string> LoggedIn { get { lock (_lock) return _clients.Where(c => c.User != null).Select(c => c.User.Name).ToList(); } }

        public void Start(int port = DefaultPort)
        {
            lock (_lock)
            {
                if (_listener != null) throw new InvalidOperationException("already started");
                var listener = new TcpListener(IPAddress.Loopback, port);
                listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                listener.Start();
                _listener = listener;
                Port = ((IPEndPoint)listener.LocalEndpoint).Port;
                _acceptThread = new Thread(() => AcceptLoop(listener)) { IsBackground = true, Name = "GameServer accept" };
                _acceptThread.Start();
            }
            Write($"listening on 127.0.0.1:{Port}");
        }

        /// <summary>Closes the listener and drops every client connection. Start may be called again.</summary>
        public void Stop()
        {
            Thread accept;
            List<Client> clients;
            lock (_lock)
            {
                if (_listener == null) return;
                _listener.Stop();
                _listener = null;
                accept = _acceptThread;
                clients = _clients.ToList();
                _clients.Clear();
            }
            foreach (var c in clients) c.Close(abort: true);
            accept?.Join(2000);
            Write("stopped");
        }

        /// <summary>Packet 13 to every logged-in client (type 0 Common, 1 Switch, 2 Freeze, 3 Defreeze, 4 Attention).</summary>
        public int SendMessage(int type, string text, int nodeTaskId = 0)
        {
            return Broadcast(true, () =>
            {
                var w = new MsgWriter(13).Int("type", type).Str("message", text ?? "");
                if (type == 1) w.Int("node task ID", nodeTaskId);
                return w;
            });
        }

        /// <summary>Packet 33 {code} to every connected client (0 = disconnect, 1 = time quota ended).</summary>
        public int Disconnect(int code = 0) { return Broadcast(false, () => new MsgWriter(33).Int("code", code)); }

        /// <summary>Packet 29 AddItem to every logged-in client, with the item's catalogue name, description and sprite.</summary>
        public int AddItem(int itemId, int count)
        {
            return Broadcast(true, () =>
            {
                var w = new MsgWriter(29).BeginObject("item");
                WriteItem(w, itemId, count);
                return w.EndObject();
            });
        }

        /// <summary>Runs one console command line; returns false for quit.</summary>
        public bool RunCommand(string line)
        {
            var parts = (line ?? "").Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return true;
            string rest = parts.Length > 1 ? parts[1].Trim() : "";
            switch (parts[0].ToLowerInvariant())
            {
                case "message":
                    {
                        var p = rest.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
                        int type = p.Length > 0 ? MessageType(p[0]) : -1;
                        if (type < 0) { Write("usage: message TYPE(0-4|Common|Switch|Freeze|Defreeze|Attention) TEXT [TASK]"); return true; }
                        string text = p.Length > 1 ? p[1].Trim() : "";
                        int task = 0;
                        if (type == 1)
                        {
                            int sp = text.LastIndexOf(' ');
                            if (!int.TryParse(sp < 0 ? text : text.Substring(sp + 1), out task)) { Write("message Switch needs the task id as the last word"); return true; }
                            text = sp < 0 ? "" : text.Substring(0, sp).TrimEnd();
                        }
                        if (text.Length >= 2 && text[0] == '"' && text[text.Length - 1] == '"') text = text.Substring(1, text.Length - 2);
                        Write($"message sent to {SendMessage(type, text, task)} client(s)");
                        return true;
                    }
                case "disconnect":
                    Write($"disconnect sent to {Disconnect(0)} client(s)");
                    return true;
                case "item":
                    {
                        var p = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                        if (p.Length < 1 || !int.TryParse(p[0], out var id)) { Write("usage: item ITEMID [COUNT]"); return true; }
                        int count = p.Length > 1 && int.TryParse(p[1], out var n) ? n : 1;
                        Write($"item sent to {AddItem(id, count)} client(s)");
                        return true;
                    }
                case "status":
                    lock (_lock)
                    {
                        Write($"port {Port}; clients: {string.Join(", ", _clients.Select(c => c.Tag))}");
                        foreach (var s in _solutions) Write("solution: " + s);
                        foreach (var s in _attempts) Write("attempt: " + s);
                    }
                    return true;
                case "quit":
                case "exit":
                    return false;
                default:
                    Write("commands: message TYPE TEXT [TASK] | disconnect | item ITEMID COUNT | status | quit");
                    return true;
            }
        }

        private static int MessageType(string s)
        {
            string[] names = { "common", "switch", "freeze", "defreeze", "attention" };
            if (int.TryParse(s, out var n)) return n >= 0 && n <= 4 ? n : -1;
            return Array.IndexOf(names, s.ToLowerInvariant());
        }

        internal void Write(string line) { try { Log?.Invoke("[server] " + line); } catch { } }

        private int Broadcast(bool loggedInOnly, Func<MsgWriter> make)
        {
            List<Client> targets;
            lock (_lock) targets = _clients.Where(c => c.Ready && (!loggedInOnly || c.User != null)).ToList();
            int sent = 0;
            foreach (var c in targets) if (c.Send(make())) sent++;
            return sent;
        }

        private void AcceptLoop(TcpListener listener)
        {
            while (true)
            {
                Socket s;
                try { s = listener.AcceptSocket(); }
                catch (Exception) { return; } // the listener was stopped
                var c = new Client(this, s, Interlocked.Increment(ref _nextClientId));
                lock (_lock)
                {
                    if (_listener != listener) { c.Close(abort: true); return; }
                    _clients.Add(c);
                }
                new Thread(c.Run) { IsBackground = true, Name = "GameServer client " + c.Id }.Start();
            }
        }

        private void Remove(Client c) { lock (_lock) _clients.Remove(c); }

        private void WriteItem(MsgWriter w, int itemId, int count)
        {
            var (name, description, sprite) = Data.ItemInfo(itemId);
            w.Int("itemId", itemId).Int("count", count).Str("name", name).Str("description", description).Str("sprite", sprite);
        }

        // ---------------------------------------------------------------------------------------------------------
        // The answers

        /// <summary>A task counts as solved by a user once a solution with degreeOfSuccess 1 was accepted (result 0).</summary>
        private List<StoredSolve> AcceptedOf(UserEntry u)
        {
            lock (_lock) return u == null ? new List<StoredSolve>() : _solutions.Where(s => s.Result == 0 && s.DegreeOfSuccess >= 1 && s.Login == u.Name).ToList();
        }

        private MsgWriter LoginAnswer(Client c, string login, string password, string version)
        {
            var w = new MsgWriter(2);
            if (version != null && ServerData.CompareVersions(version, Data.ClientVersion) < 0) return w.Int("result", 3);
            var user = Data.FindUser(login);
            if (user == null || !user.Accepts(login, password)) return w.Int("result", 2);
            c.User = user;
            w.Int("result", 0).Int("accId", user.AccId);
            if (!string.IsNullOrEmpty(user.Promocode)) w.Str("promocode", user.Promocode);
            w.Str("md5", Data.Md5 ?? "");
            var inv = user.Inventory ?? new List<InventoryEntry>();
            w.BeginArray("inventory", inv.Count);
            foreach (var item in inv) { w.BeginObject(); WriteItem(w, item.ItemId, item.Count); w.EndObject(); }
            return w;
        }

        private MsgWriter CompetitionList(UserEntry user)
        {
            var solved = AcceptedOf(user);
            var w = new MsgWriter(3).BeginArray("competitions", Data.Competitions.Count);
            foreach (var c in Data.Competitions)
            {
                w.BeginObject().Int("id", c.Id).Str("name", c.Name ?? "").Long("start", c.Start).Long("end", c.End)
                    .Int("active", c.Active).Str("sprite", c.Sprite ?? "").Bool("acceptPartial", c.AcceptPartial)
                    .Int("solvedCount", c.Tasks.Count(t => solved.Any(s => s.TaskId == t.Id)))
                    .Int("tasksCount", c.Tasks.Count).Str("type", c.Type ?? "standart");
                if (!string.IsNullOrEmpty(c.Data)) w.Str("data", c.Data);
                if (!string.IsNullOrEmpty(c.RequireRobots)) w.Str("requireRobots", c.RequireRobots);
                w.EndObject();
            }
            return w;
        }

        private MsgWriter TaskList(UserEntry user, CompetitionEntry comp)
        {
            var tasks = comp?.Tasks ?? new List<TaskEntry>();
            var solved = AcceptedOf(user);
            List<StoredSolve> tries;
            lock (_lock) tries = user == null ? new List<StoredSolve>() : _solutions.Concat(_attempts).Where(s => s.Login == user.Name).ToList();
            var w = new MsgWriter(5).BeginArray("tasks", tasks.Count);
            for (int i = 0; i < tasks.Count; i++)
            {
                var t = tasks[i];
                bool isSolved = solved.Any(s => s.TaskId == t.Id);
                bool prevSolved = i > 0 && solved.Any(s => s.TaskId == tasks[i - 1].Id);
                double best = tries.Where(s => s.TaskId == t.Id && (s.Result <= 0)).Select(s => s.DegreeOfSuccess).DefaultIfEmpty(0).Max();
                w.BeginObject().Int("id", t.Id).Str("name", t.Name ?? "").Str("map", t.MapText()).Str("jsonMap", "")
                    .Int("solved", isSolved ? 1 : 0).Int("price", t.Price).Double("degreeOfSuccess", Math.Clamp(best, 0, 1))
                    .Int("rate", 0).Int("isCompress", 0).Int("access", t.Access == 1 || isSolved || prevSolved ? 1 : 0);
                if (!string.IsNullOrEmpty(t.Trophy)) w.Str("trophy", t.Trophy);
                w.EndObject();
            }
            if (comp?.Type == "nodeTask") w.BeginArray("nodeTaskSets", 0);
            return w;
        }

        /// <summary>Stores a solution (packet 8 or 24) and returns the result for packet 9.</summary>
        private int StoreSolve(StoredSolve s)
        {
            var comp = Data.CompetitionOfTask(s.TaskId) ?? Data.FindCompetition(s.CompetitionId);
            if (comp != null) s.CompetitionId = comp.Id;
            double d = s.DegreeOfSuccess;
            if (double.IsNaN(d) || d < 0 || d > 1) s.Result = 3;
            else if (comp == null || comp.Active != 1) s.Result = 1;
            else if (d < 1 && !comp.AcceptPartial) s.Result = 2;
            else s.Result = 0;
            lock (_lock) _solutions.Add(s);
            return s.Result;
        }

        private static int ControlInt(byte[] control, int offset)
        {
            return control != null && control.Length >= offset + 4
                ? (control[offset] << 24) | (control[offset + 1] << 16) | (control[offset + 2] << 8) | control[offset + 3] : 0;
        }

        /// <summary>Handles one client message; returns false to close the connection.</summary>
        private bool Handle(Client c, Msg m)
        {
            switch (m.Type)
            {
                case 1: // LOGIN: login, password, hwid, version, runPlatform
                    c.Send(LoginAnswer(c, m.Str("login"), m.Str("password"), m.Has("version") ? m.Str("version") : null));
                    return true;
                case 35: // LOGIN_TOKEN (promo code): taken like a token log-in
                    c.Send(LoginAnswer(c, m.Str("promocode"), m.Str("promocode"), m.Has("version") ? m.Str("version") : null));
                    return true;
                case 34: // GET_ROBOT_DETAILS_SET
                    c.Send(new MsgWriter(35).Str("json", Data.CatalogueJson()));
                    return true;
                case 18: // GET_COMPETITIONS_LIST
                    c.Send(CompetitionList(c.User));
                    return true;
                case 4: // COMPETITION_SELECTED: chosenCompetition
                    {
                        int id = m.Int("chosenCompetition", -1);
                        bool known = Data.FindCompetition(id) != null;
                        if (known) c.CompetitionId = id;
                        c.Send(new MsgWriter(22).Int("result", known ? 0 : 1).Int("competitionId", id));
                        return true;
                    }
                case 23: // GET_TASKSET
                    {
                        var comp = Data.FindCompetition(c.CompetitionId);
                        if (comp == null) Write($"{c.Tag}: task list asked before a competition was chosen");
                        c.Send(TaskList(c.User, comp));
                        return true;
                    }
                case 37: // TASK_SELECTED: chosenTask (ChoosedTask) -> 104; taskId (GetTaskWithId) -> 6 {task {id, map}}
                    {
                        var comp = Data.FindCompetition(c.CompetitionId);
                        var task = m.Has("taskId") ? comp?.Tasks.FirstOrDefault(t => t.Id == m.Int("taskId")) : null;
                        if (task != null)
                            c.Send(new MsgWriter(6).BeginObject("task").Int("id", task.Id).Str("map", task.MapText()).EndObject());
                        else
                            c.Send(new MsgWriter(104));
                        return true;
                    }
                case 8: // TASK_SOLVED: taskId, solve, quants, energy, control, degreeOfSuccess, [nextTaskId], [data]
                    {
                        var control = m.Bytes("control");
                        var s = new StoredSolve
                        {
                            Login = c.User?.Name ?? "", AccountId = c.User?.AccId ?? ControlInt(control, 0),
                            CompetitionId = c.CompetitionId >= 0 ? c.CompetitionId : ControlInt(control, 8),
                            TaskId = m.Int("taskId"), Solve = m.Str("solve"), Quants = m.Int("quants"), Energy = m.Int("energy"),
                            DegreeOfSuccess = m.Double("degreeOfSuccess", 1), Control = control,
                            NextTaskId = m.Int("nextTaskId", -1), Data = m.Has("data") ? m.Str("data") : null,
                            SolveTime = DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
                        };
                        int result = StoreSolve(s);
                        c.Send(new MsgWriter(9).Int("result", result).Int("taskId", s.TaskId).Bytes("control", control));
                        return true;
                    }
                case 24: // DEFFERED_SOLVED: login, taskId, solve, quants, energy, competitionId, solveTime, degreeOfSuccess, control
                    {
                        var control = m.Bytes("control");
                        string login = m.Has("login") ? m.Str("login") : c.User?.Name ?? "";
                        var user = Data.FindUser(login) ?? c.User;
                        var s = new StoredSolve
                        {
                            Login = user?.Name ?? login, AccountId = user?.AccId ?? ControlInt(control, 0),
                            CompetitionId = m.Has("competitionId") ? m.Int("competitionId") : ControlInt(control, 8),
                            TaskId = m.Int("taskId"), Solve = m.Str("solve"), Quants = m.Int("quants"), Energy = m.Int("energy"),
                            DegreeOfSuccess = m.Double("degreeOfSuccess", 1), Control = control, Deferred = true,
                            SolveTime = m.Num("solveTime", DateTimeOffset.UtcNow.ToUnixTimeSeconds()),
                        };
                        int result = StoreSolve(s);
                        c.Send(new MsgWriter(9).Int("result", result).Int("taskId", s.TaskId).Bytes("control", control));
                        return true;
                    }
                case 25: // SAVE_ATTEMPT: taskId, solve, quants, energy, degreeOfSuccess
                    {
                        int taskId = m.Int("taskId");
                        var s = new StoredSolve
                        {
                            Login = c.User?.Name ?? "", AccountId = c.User?.AccId ?? 0,
                            CompetitionId = Data.CompetitionOfTask(taskId)?.Id ?? c.CompetitionId, TaskId = taskId,
                            Solve = m.Str("solve"), Quants = m.Int("quants"), Energy = m.Int("energy"),
                            DegreeOfSuccess = m.Double("degreeOfSuccess"), Result = -1,
                            SolveTime = DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
                        };
                        lock (_lock) _attempts.Add(s);
                        return true;
                    }
                case 11: // PING_REQUEST
                    c.Send(new MsgWriter(12));
                    return true;
                case 26: // PICKUP_ITEM: itemId, count, control (int)
                    c.Send(new MsgWriter(27).Int("result", 0).Int("control", m.Int("control")));
                    return true;
                case 30: // TASK_RATE
                case 31: // SET_JSON_TASK_MAP
                case 32: // SET_PROBE_USER_DATA
                    return true;
                case 10: // EXIT
                    return false;
                default:
                    Write($"{c.Tag}: unknown packet type {m.Type} ignored");
                    return true;
            }
        }

        internal static string PacketName(short type, bool fromClient)
        {
            if (fromClient)
                switch (type)
                {
                    case 1: return "LOGIN"; case 4: return "COMPETITION_SELECTED"; case 8: return "TASK_SOLVED"; case 10: return "EXIT";
                    case 11: return "PING"; case 18: return "GET_COMPETITIONS_LIST"; case 23: return "GET_TASKSET";
                    case 24: return "DEFFERED_SOLVED"; case 25: return "SAVE_ATTEMPT"; case 26: return "PICKUP_ITEM";
                    case 30: return "TASK_RATE"; case 31: return "SET_JSON_TASK_MAP"; case 32: return "SET_PROBE_USER_DATA";
                    case 34: return "GET_ROBOT_DETAILS_SET"; case 35: return "LOGIN_TOKEN"; case 37: return "TASK_SELECTED";
                }
            else
                switch (type)
                {
                    case 2: return "LoginResult"; case 3: return "CompetitionList"; case 5: return "TaskList"; case 6: return "TaskSelectedResult";
                    case 9: return "TaskSolveResult"; case 12: return "Pong"; case 13: return "RealtimeMessage"; case 22: return "CompetitionChoseResult";
                    case 27: return "PickupItemResult"; case 29: return "AddItem"; case 33: return "Disconnect"; case 35: return "RobotDetailsSet";
                    case 104: return "TaskChosedResult";
                }
            return "?";
        }

        // ---------------------------------------------------------------------------------------------------------
        // One connected client

        private sealed class Client
        {
            private readonly Server _server;
            private readonly Socket _socket;
            private readonly Channel _channel;
            private readonly object _sendLock = new object();
            private volatile bool _closed;
            public readonly int Id;
            public volatile bool Ready; // the handshake is done
            public volatile UserEntry User;
            public volatile int CompetitionId = -1;

            // Client messages that may carry long text: the client cuts their frame length to 16 bits (Protocol.WriteMessage).
            private static readonly short[] LongTypes = { 8, 24, 25, 31 };

            public Client(Server server, Socket socket, int id) { _server = server; _socket = socket; Id = id; _channel = new Channel(socket); }

            public string Tag { get { return "#" + Id + (User != null ? " " + User.Name : ""); } }

            public void Run()
            {
                try
                {
                    _channel.Handshake();
                    Ready = true;
                    _server.Write($"{Tag}: connected from {_socket.RemoteEndPoint}, handshake done");
                    while (!_closed)
                    {
                        var m = Receive();
                        _server.Write($"{Tag} <- {m.Type} {PacketName(m.Type, true)} {m.Summary()}");
                        if (!_server.Handle(this, m)) { _server.Write($"{Tag}: logout, closing"); break; }
                    }
                }
                catch (Exception e) when (e is IOException || e is SocketException || e is ObjectDisposedException)
                {
                    if (!_closed) _server.Write($"{Tag}: connection closed ({e.Message})");
                }
                catch (Exception e)
                {
                    if (!_closed) _server.Write($"{Tag}: error, closing: {e.Message}");
                }
                Close(abort: false);
                _server.Remove(this);
            }

            private Msg Receive()
            {
                var body = _channel.ReadFrame();
                var msg = TryParse(body);
                if (msg != null) return msg;
                // A client message over 65535 bytes is sent whole but with its length cut to 16 bits: read on in
                // steps of 65536 bytes until the whole message decrypts and parses.
                var prefix = _channel.DecryptPrefix(body);
                short type = prefix.Length >= 2 ? (short)((prefix[0] << 8) | prefix[1]) : (short)0;
                if (body.Length == 0 || Array.IndexOf(LongTypes, type) >= 0)
                {
                    for (int k = 1; k <= 64; k++)
                    {
                        var longer = new byte[body.Length + 65536];
                        Array.Copy(body, longer, body.Length);
                        _channel.ReadExact(longer, body.Length, 65536);
                        body = longer;
                        msg = TryParse(body);
                        if (msg != null)
                        {
                            _server.Write($"{Tag}: a {body.Length}-byte frame came with its length cut to 16 bits; read it whole");
                            return msg;
                        }
                    }
                }
                throw new InvalidDataException("a frame that does not decrypt or parse");
            }

            private Msg TryParse(byte[] body)
            {
                var plain = _channel.Decrypt(body);
                if (plain == null || plain.Length < 2) return null;
                try { return Msg.Parse(plain); } catch (Exception) { return null; }
            }

            /// <summary>Sends one message, split into chunks when it is long; false if the connection is gone.</summary>
            public bool Send(MsgWriter w)
            {
                var plain = w.ToArray();
                int max = Math.Clamp(_server.MaxChunkBytes, 16, 65000);
                int chunks = plain.Length <= max ? 1 : (plain.Length + max - 1) / max;
                try
                {
                    lock (_sendLock)
                    {
                        if (_closed) return false;
                        if (chunks == 1) _channel.SendPlain(plain);
                        else
                        {
                            int id = Interlocked.Increment(ref _nextMessageId);
                            for (int i = 0; i < chunks; i++)
                            {
                                int off = i * max, len = Math.Min(max, plain.Length - off);
                                var head = i == 0 ? new MsgWriter(100).ToArray().Concat(BE(chunks)).Concat(BE(id)) : new MsgWriter(101).ToArray().Concat(BE(id));
                                _channel.SendPlain(head.Concat(plain.Skip(off).Take(len)).ToArray());
                            }
                        }
                    }
                }
                catch (Exception e) when (e is IOException || e is SocketException || e is ObjectDisposedException)
                {
                    _server.Write($"{Tag}: send {w.Type} failed: {e.Message}");
                    return false;
                }
                string summary;
                try { summary = Msg.Parse(plain).Summary(); } catch (Exception) { summary = "(" + plain.Length + " bytes)"; }
                _server.Write($"{Tag} -> {w.Type} {PacketName(w.Type, false)} {summary}{(chunks > 1 ? $" ({plain.Length} bytes in {chunks} chunks)" : "")}");
                return true;
            }

            private static byte[] BE(int v) { return new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }; }

            /// <summary>abort = reset the connection at once (Stop); otherwise a normal close.</summary>
            public void Close(bool abort)
            {
                lock (_sendLock)
                {
                    if (_closed) return;
                    _closed = true;
                }
                try
                {
                    if (abort) _socket.LingerState = new LingerOption(true, 0);
                    else _socket.Shutdown(SocketShutdown.Both);
                }
                catch (Exception) { }
                try { _socket.Close(); } catch (Exception) { }
            }
        }
    }
}
