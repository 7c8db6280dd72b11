// Stand-in for the game server: message encoding, framing and crypto as the game's client does them
// (src/GalbeVia/Net: SendTools, ReceiveTools, Protocol, RsaCrypt, src/AesCrypt.cs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;

namespace GameServer
{
    /// <summary>Variable type codes (PacketVariable.cs).</summary>
    internal static class VarType
    {
        public const byte Integer = 1, Long = 2, Float = 3, String = 4, StartObject = 5, EndObject = 6,
            Boolean = 7, Null = 8, Array = 9, ByteArray = 10;
    }

    /// <summary>Builds one plain message: i16 type, then typed variables, all big-endian (SendTools).</summary>
    public sealed class MsgWriter
    {
        private readonly MemoryStream _s = new MemoryStream();
        public readonly short Type;

        public MsgWriter(short type) { Type = type; PutBE(type, 2); }

        private void PutBE(long v, int n) { for (int i = n - 1; i >= 0; i--) _s.WriteByte((byte)(v >> (8 * i))); }

        private MsgWriter Head(byte type, string name)
        {
            var b = Encoding.UTF8.GetBytes(name);
            _s.WriteByte(type); _s.WriteByte((byte)b.Length); _s.Write(b, 0, b.Length);
            return this;
        }

        public MsgWriter Int(string name, int v) { Head(VarType.Integer, name).PutBE(v, 4); return this; }
        public MsgWriter Long(string name, long v) { Head(VarType.Long, name).PutBE(v, 8); return this; }
        public MsgWriter Double(string name, double v) { Head(VarType.Float, name).PutBE(BitConverter.DoubleToInt64Bits(v), 8); return this; }
        public MsgWriter Bool(string name, bool v) { Head(VarType.Boolean, name)._s.WriteByte((byte)(v ? 1 : 0)); return this; }
        public MsgWriter Null(string name) { return Head(VarType.Null, name); }
        public MsgWriter Str(string name, string v)
        {
            var b = Encoding.UTF8.GetBytes(v ?? "");
            Head(VarType.String, name).PutBE(b.Length, 4); _s.Write(b, 0, b.Length); return this;
        }
        public MsgWriter Bytes(string name, byte[] v)
        {
            v = v ?? new byte[0];
            Head(VarType.ByteArray, name).PutBE(v.Length, 4); _s.Write(v, 0, v.Length); return this;
        }
        public MsgWriter BeginObject(string name = "") { return Head(VarType.StartObject, name); }
        public MsgWriter EndObject() { _s.WriteByte(VarType.EndObject); return this; }
        /// <summary>An array holds exactly <paramref name="count"/> whole variables that follow (names may be empty).</summary>
        public MsgWriter BeginArray(string name, int count) { Head(VarType.Array, name).PutBE(count, 2); return this; }

        public byte[] ToArray() { return _s.ToArray(); }
    }

    /// <summary>A decoded message: the type and its top-level variables by name (ReceiveTools).</summary>
    public sealed class Msg
    {
        public short Type;
        public Dictionary<string, object> Vars = new Dictionary<string, object>();

        public bool Has(string name) { return Vars.ContainsKey(name); }

        /// <summary>Reads a number leniently (int, long or double), or the default when absent.</summary>
        public long Num(string name, long def = 0)
        {
            if (!Vars.TryGetValue(name, out var v) || v == null) return def;
            switch (v)
            {
                case int i: return i;
                case long l: return l;
                case double d: return (long)d;
                case bool b: return b ? 1 : 0;
                case string s when long.TryParse(s, out var p): return p;
                default: return def;
            }
        }
        public int Int(string name, int def = 0) { return (int)Num(name, def); }
        public double Double(string name, double def = 0)
        {
            if (!Vars.TryGetValue(name, out var v) || v == null) return def;
            switch (v)
            {
                case double d: return d;
                case int i: return i;
                case long l: return l;
                default: return def;
            }
        }
        public string Str(string name, string def = "") { return Vars.TryGetValue(name, out var v) && v is string s ? s : def; }
        public byte[] Bytes(string name) { return Vars.TryGetValue(name, out var v) && v is byte[] b ? b : new byte[0]; }

        /// <summary>Parses a whole plain message; throws if anything is malformed or left over.</summary>
        public static Msg Parse(byte[] data)
        {
            var r = new Reader(data);
            var m = new Msg { Type = (short)r.BE(2) };
            while (r.Pos < data.Length)
            {
                var (type, name, value) = r.Var();
                if (type == VarType.EndObject) throw new InvalidDataException("stray end-object");
                m.Vars[name] = value;
            }
            return m;
        }

        private sealed class Reader
        {
            private readonly byte[] _d;
            public int Pos;
            public Reader(byte[] d) { _d = d; }

            private void Need(long n) { if (n < 0 || Pos + n > _d.Length) throw new InvalidDataException("message too short"); }
            public long BE(int n) { Need(n); long v = 0; for (int i = 0; i < n; i++) v = (v << 8) | _d[Pos++]; return v; }
            private byte[] Take(long n) { Need(n); var b = new byte[n]; Array.Copy(_d, Pos, b, 0, n); Pos += (int)n; return b; }

            public (byte, string, object) Var()
            {
                byte type = (byte)BE(1);
                if (type == VarType.EndObject) return (type, null, null);
                string name = Encoding.UTF8.GetString(Take(BE(1)));
                switch (type)
                {
                    case VarType.Integer: return (type, name, (int)BE(4));
                    case VarType.Long: return (type, name, BE(8));
                    case VarType.Float: return (type, name, BitConverter.Int64BitsToDouble(BE(8)));
                    case VarType.String: return (type, name, Encoding.UTF8.GetString(Take(BE(4))));
                    case VarType.Boolean: return (type, name, BE(1) != 0);
                    case VarType.Null: return (type, name, null);
                    case VarType.ByteArray: return (type, name, Take(BE(4)));
                    case VarType.Array:
                        {
                            int n = (short)BE(2);
                            var list = new object[Math.Max(n, 0)];
                            for (int i = 0; i < list.Length; i++) list[i] = Var().Item3;
                            return (type, name, list);
                        }
                    case VarType.StartObject:
                        {
                            var obj = new Dictionary<string, object>();
                            while (true)
                            {
                                var (t, n, v) = Var();
                                if (t == VarType.EndObject) break;
                                obj[n] = v;
                            }
                            return (type, name, obj);
                        }
                    default: throw new InvalidDataException("unknown variable type " + type);
                }
            }
        }

        /// <summary>One short line: "name=value ..." with long values cut.</summary>
        public string Summary()
        {
            return string.Join(" ", Vars.Select(kv => kv.Key + "=" + Short(kv.Value)));
        }

        internal static string Short(object v)
        {
            switch (v)
            {
                case null: return "null";
                case string s: return "\"" + (s.Length > 24 ? s.Substring(0, 24).Replace("\n", " ") + "…(" + s.Length + ")" : s) + "\"";
                case byte[] b: return "bytes[" + b.Length + "]";
                case object[] a: return "[" + a.Length + "]";
                case Dictionary<string, object> o: return "{" + (o.Count <= 6 ? string.Join(" ", o.Select(kv => kv.Key + "=" + Short(kv.Value))) : o.Count.ToString()) + "}";
                case double d: return d.ToString(System.Globalization.CultureInfo.InvariantCulture);
                default: return v.ToString();
            }
        }
    }

    /// <summary>
    /// One side of a connection: u16 big-endian length framing, the RSA/AES handshake (server side) and
    /// AES-128-CBC with a zero IV for every frame, PKCS7 padding.
    /// </summary>
    internal sealed class Channel
    {
        public const int MaxFrame = 65535;
        private readonly Socket _socket;
        private byte[] _key;
        public Channel(Socket socket) { _socket = socket; }

        public void ReadExact(byte[] buf, int offset, int count)
        {
            while (count > 0)
            {
                int n = _socket.Receive(buf, offset, count, SocketFlags.None);
                if (n <= 0) throw new EndOfStreamException("connection closed");
                offset += n; count -= n;
            }
        }

        public byte[] ReadFrame()
        {
            var len = new byte[2];
            ReadExact(len, 0, 2);
            var body = new byte[(len[0] << 8) | len[1]];
            ReadExact(body, 0, body.Length);
            return body;
        }

        public void WriteFrame(byte[] body)
        {
            if (body.Length > MaxFrame) throw new InvalidOperationException("frame too long: " + body.Length);
            var buf = new byte[body.Length + 2];
            buf[0] = (byte)(body.Length >> 8); buf[1] = (byte)body.Length;
            Array.Copy(body, 0, buf, 2, body.Length);
            _socket.Send(buf); // one Send per frame: the client reads the 2-byte length with a single Receive
        }

        /// <summary>
        /// Server side of Protocol.PerformHandshake: read the client's X.509 SubjectPublicKeyInfo (RSA-1024),
        /// send RSA-PKCS#1 v1.5(aesKey[16] + Unix-seconds timestamp[8] big-endian), derive the session key by
        /// key[i] ^= ts[i] for i = 4..7 (Protocol.XorSecretKeyWithTimestamp), then read AES(ts) and check it.
        /// </summary>
        public void Handshake()
        {
            var spki = ReadFrame();
            var key = RandomNumberGenerator.GetBytes(16);
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            var ts = new byte[8];
            for (int i = 0; i < 8; i++) ts[i] = (byte)(now >> (8 * (7 - i)));
            using (var rsa = RSA.Create())
            {
                rsa.ImportSubjectPublicKeyInfo(spki, out _);
                WriteFrame(rsa.Encrypt(key.Concat(ts).ToArray(), RSAEncryptionPadding.Pkcs1));
            }
            for (int i = 4; i < 8; i++) key[i] ^= ts[i];
            _key = key;
            var check = Decrypt(ReadFrame());
            if (check == null || !check.SequenceEqual(ts)) throw new InvalidDataException("handshake: the client's timestamp does not match");
        }

        private Aes NewAes()
        {
            var aes = Aes.Create();
            aes.Key = _key; aes.IV = new byte[16]; aes.Mode = CipherMode.CBC; aes.Padding = PaddingMode.PKCS7;
            return aes;
        }

        public byte[] Encrypt(byte[] plain)
        {
            using (var aes = NewAes()) return aes.EncryptCbc(plain, new byte[16], PaddingMode.PKCS7);
        }

        /// <summary>Returns null when the cipher text or its padding is not valid.</summary>
        public byte[] Decrypt(byte[] cipher)
        {
            if (cipher.Length == 0 || cipher.Length % 16 != 0) return null;
            try { using (var aes = NewAes()) return aes.DecryptCbc(cipher, new byte[16], PaddingMode.PKCS7); }
            catch (CryptographicException) { return null; }
        }

        /// <summary>The first plain bytes of a cipher text, without checking the padding.</summary>
        public byte[] DecryptPrefix(byte[] cipher)
        {
            if (cipher.Length < 16) return new byte[0];
            int n = cipher.Length - cipher.Length % 16;
            using (var aes = NewAes()) return aes.DecryptCbc(cipher.AsSpan(0, n), new byte[16], PaddingMode.None);
        }

        public void SendPlain(byte[] plain) { WriteFrame(Encrypt(plain)); }
    }
}
