// Stand-in for the game server: the data file (users, parts catalogue, competitions, tasks) and what is stored.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace GameServer
{
    public class ServerData
    {
        /// <summary>A client whose log-in `version` is older than this gets result 3 (OLD_CLIENT).</summary>
        public string ClientVersion { get; set; } = "2.2.5a";
        /// <summary>Sent as `md5` in the log-in answer; a client whose stored details_Version differs asks for packet 34.</summary>
        public string Md5 { get; set; } = "";
        /// <summary>The parts catalogue, `{"details":[{"ItemId":..,"Count":..,"Name":..,"Description":..,"Sprite":..}]}` (ItemsManager.JsonPacketDetails).</summary>
        public JsonElement Catalogue { get; set; }
        public List<UserEntry> Users { get; set; } = new List<UserEntry>();
        public List<CompetitionEntry> Competitions { get; set; } = new List<CompetitionEntry>();

        private static readonly JsonSerializerOptions Options = new JsonSerializerOptions
        {
            PropertyNameCaseInsensitive = true,
            ReadCommentHandling = JsonCommentHandling.Skip,
            AllowTrailingCommas = true,
        };

        public static ServerData Load(string path) { return Parse(File.ReadAllText(path)); }
        public static ServerData Parse(string json) { return JsonSerializer.Deserialize<ServerData>(json, Options); }

        /// <summary>The catalogue as compact JSON text (packet 35 `json`).</summary>
        public string CatalogueJson()
        {
            if (Catalogue.ValueKind != JsonValueKind.Object) return "{\"details\":[]}";
            return JsonSerializer.Serialize(Catalogue, new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping });
        }

        /// <summary>name, description and sprite of a catalogue item, or placeholders when it is not there.</summary>
        public (string name, string description, string sprite) ItemInfo(int itemId)
        {
            if (Catalogue.ValueKind == JsonValueKind.Object && Catalogue.TryGetProperty("details", out var details) && details.ValueKind == JsonValueKind.Array)
                foreach (var d in details.EnumerateArray())
                    if (d.TryGetProperty("ItemId", out var id) && id.TryGetInt32(out var i) && i == itemId)
                        return (Text(d, "Name"), Text(d, "Description"), Text(d, "Sprite"));
            return ("Item " + itemId, "", "");
        }

        private static string Text(JsonElement e, string name)
        {
            return e.TryGetProperty(name, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : "";
        }

        /// <summary>A normal user by login + password, or a token user by its token (sent as login and password).</summary>
        public UserEntry FindUser(string login)
        {
            return Users.FirstOrDefault(u => !string.IsNullOrEmpty(u.Token) && u.Token == login)
                ?? Users.FirstOrDefault(u => !string.IsNullOrEmpty(u.Login) && u.Login == login);
        }

        public CompetitionEntry FindCompetition(int id) { return Competitions.FirstOrDefault(c => c.Id == id); }

        public CompetitionEntry CompetitionOfTask(int taskId) { return Competitions.FirstOrDefault(c => c.Tasks.Any(t => t.Id == taskId)); }

        /// <summary>
        /// Compares versions like "2.2.5a" piece by piece: runs of digits as numbers, runs of letters as text;
        /// a missing piece is older ("2.2.5" &lt; "2.2.5a").
        /// </summary>
        public static int CompareVersions(string a, string b)
        {
            var pa = Pieces(a); var pb = Pieces(b);
            for (int i = 0; i < Math.Max(pa.Count, pb.Count); i++)
            {
                if (i >= pa.Count) return -1;
                if (i >= pb.Count) return 1;
                int c = long.TryParse(pa[i], out var x) && long.TryParse(pb[i], out var y) ? x.CompareTo(y) : string.CompareOrdinal(pa[i], pb[i]);
                if (c != 0) return Math.Sign(c);
            }
            return 0;
        }

        private static List<string> Pieces(string v)
        {
            var list = new List<string>();
            string cur = "";
            foreach (char ch in v ?? "")
            {
                if (!char.IsLetterOrDigit(ch)) { if (cur != "") list.Add(cur); cur = ""; continue; }
                if (cur != "" && char.IsDigit(cur[0]) != char.IsDigit(ch)) { list.Add(cur); cur = ""; }
                cur += ch;
            }
            if (cur != "") list.Add(cur);
            return list;
        }
    }

    public class UserEntry
    {
        public int AccId { get; set; }
        public string Login { get; set; }
        public string Password { get; set; }
        /// <summary>A championship token: the client sends it as both login and password.</summary>
        public string Token { get; set; }
        /// <summary>Sent in the log-in answer only when not empty.</summary>
        public string Promocode { get; set; }
        public List<InventoryEntry> Inventory { get; set; } = new List<InventoryEntry>();

        public string Name { get { return string.IsNullOrEmpty(Login) ? Token : Login; } }

        public bool Accepts(string login, string password)
        {
            if (!string.IsNullOrEmpty(Token) && login == Token && password == Token) return true;
            return !string.IsNullOrEmpty(Login) && login == Login && password == Password;
        }
    }

    public class InventoryEntry
    {
        public int ItemId { get; set; }
        public int Count { get; set; }
    }

    public class CompetitionEntry
    {
        public int Id { get; set; }
        public string Name { get; set; }
        /// <summary>"standart", "vsosh", "nodeTask" or "scenario" (the championship: CompetitionChoseResult).</summary>
        public string Type { get; set; } = "standart";
        /// <summary>1 = open (the client only lets status 1 be chosen); a solve for another status gets result 1.</summary>
        public int Active { get; set; } = 1;
        public bool AcceptPartial { get; set; }
        public string Sprite { get; set; } = "";
        /// <summary>Unix seconds (the client stores them and reads them nowhere).</summary>
        public long Start { get; set; }
        public long End { get; set; }
        /// <summary>Optional; sent only when not empty (the client decompresses it with StringCompressor).</summary>
        public string Data { get; set; }
        /// <summary>Optional "a,b"; sent only when not empty (the client then locks the card until they are met).</summary>
        public string RequireRobots { get; set; }
        public List<TaskEntry> Tasks { get; set; } = new List<TaskEntry>();
    }

    public class TaskEntry
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int Price { get; set; }
        /// <summary>1 = unlocked. A task is also unlocked once the task before it is solved by the user.</summary>
        public int Access { get; set; } = 1;
        /// <summary>Optional "k:v,k:v", sent only when not empty.</summary>
        public string Trophy { get; set; }
        /// <summary>
        /// The level text: a string as it is, or an array [header, line, line, ...] sent as
        /// header + "&amp;" + lines joined with '\'.
        /// </summary>
        public JsonElement Map { get; set; }

        public string MapText()
        {
            switch (Map.ValueKind)
            {
                case JsonValueKind.String: return Map.GetString();
                case JsonValueKind.Array:
                    var parts = Map.EnumerateArray().Select(e => e.GetString() ?? "").ToList();
                    return parts.Count == 0 ? "" : parts[0] + "&" + string.Join("\\", parts.Skip(1));
                default: return "";
            }
        }
    }

    /// <summary>A solution (packet 8 or 24) or an attempt (packet 25) as the server stored it.</summary>
    public class StoredSolve
    {
        public string Login;
        public int AccountId;
        public int CompetitionId;
        public int TaskId;
        public string Solve;
        public int Quants;
        public int Energy;
        public double DegreeOfSuccess;
        public byte[] Control;
        /// <summary>The result sent back in packet 9 (0 = accepted); -1 for attempts.</summary>
        public int Result;
        /// <summary>True when it came as packet 24 (a solve stored while offline).</summary>
        public bool Deferred;
        public long SolveTime;
        public int NextTaskId = -1;
        public string Data;

        public override string ToString()
        {
            return $"{Login} task {TaskId} comp {CompetitionId} result {Result} dos {DegreeOfSuccess} q {Quants} e {Energy}{(Deferred ? " deferred" : "")} solve {Solve}";
        }
    }
}
