/*
 * Builds an outgoing packet in one 512000-byte buffer, in the layout ReceiveTools decodes. A short
 * packet type comes first, then the variables. Each variable is a type byte, a one-byte name
 * length, the UTF-8 name, then its value. Callers write in wire order, opening objects and arrays
 * before their children. GetBytes copies out only the bytes written so far.
 */
using System;
using System.Text;
using GalbeVia.Net.Data;

namespace GalbeVia.Net
{
    public class SendTools
    {
        private static readonly NLog.Logger _log = NLog.LoggerFactory.GetLogger(typeof(SendTools).Name);
        protected const int LENGTH_OF_PACKET_LENGTH_BLOCK = 2;
        protected const int LENGTH_OF_PACKET_TYPE = 1;
        protected const int LENGTH_OF_VAR_TYPE = 1;
        protected const int LENGTH_OF_VAR_NAME = 1;
        protected const int LENGTH_OF_VAR_VALUE = 2;

        /// <summary>
        /// Short command codes. WritePacketType takes a short for the leading type field.
        /// </summary>
        public const short CMD_LOGIN = 1;
        public const short CMD_COMPETITION_SELECTED = 4;
        public const short CMD_TASK_SOLVED = 8;
        public const short CMD_EXIT = 10;
        public const short CMD_PING_REQUEST = 11;
        public const short CMD_PING_RESPONSE = 12;
        public const short CMD_GET_COMPETITION_END = 17;
        public const short CMD_GET_COMPETITIONS_LIST = 18;
        public const short CMD_CLIENT_MESSAGE = 20;
        public const short CMD_CHAT_MESSAGE = 21;
        public const short CMD_GET_TASKSET = 23;
        public const short CMD_DEFFERED_SOLVED = 24;
        public const short CMD_SAVE_ATTEMPT = 25;
        public const short CMD_PICKUP_ITEM = 26;
        public const short CMD_TASK_RATE = 30;
        public const short CMD_SET_JSON_TASK_MAP = 31;
        public const short CMD_SET_PROBE_USER_DATA = 32;
        public const short CMD_GET_ROBOT_DETAILS_SET = 34;
        public const short CMD_LOGIN_TOKEN = 35;
        public const short CMD_TASK_SELECTED = 37;

        protected const int DEFAULT_SIZE_OF_BUILDING_BUFFER = 512000;
        protected int bufferLength;
        protected ByteBuffer packetBuildingBuffer;
        protected ByteBuffer packetReadyBuffer;

        public SendTools()
        {
            InitBuildingBuffer();
        }

        protected void InitBuildingBuffer()
        {
            packetBuildingBuffer = new ByteBuffer(DEFAULT_SIZE_OF_BUILDING_BUFFER);
        }

        /// <summary>
        /// Copies from the start of the buffer up to the current position. The position is not
        /// reset, so later writes append after these bytes.
        /// </summary>
        public byte[] GetBytes()
        {
            var sendData = new byte[packetBuildingBuffer.Position()];
            Array.Copy(packetBuildingBuffer.Array(), 0, sendData, 0, sendData.Length);
            return sendData;
        }

        /// <summary>
        /// The name length is stored as one byte holding the UTF-8 byte count, not the character
        /// count; for "hp" that is 2.
        /// </summary>
        public void PutVariableHeader(int type, string name)
        {
            packetBuildingBuffer.Put((byte) type);
            packetBuildingBuffer.Put((byte) Encoding.UTF8.GetByteCount(name));
            packetBuildingBuffer.Put(Encoding.UTF8.GetBytes(name));
        }

        public void WriteInteger(string name, int value)
        {
            PutVariableHeader(PacketVariable.TYPE_INTEGER, name);
            packetBuildingBuffer.PutInt(value);
        }

        public void WriteLong(string name, long value)
        {
            PutVariableHeader(PacketVariable.TYPE_LONG, name);
            packetBuildingBuffer.PutLong(value);
        }

        public void WriteFloat(string name, double value)
        {
            PutVariableHeader(PacketVariable.TYPE_FLOAT, name);
            packetBuildingBuffer.PutDouble(value);
        }

        /// <summary>
        /// The value length is an int counting UTF-8 bytes. ReceiveTools returns an empty string
        /// for a zero length without reading further.
        /// </summary>
        public void WriteString(string name, string value)
        {
            PutVariableHeader(PacketVariable.TYPE_STRING, name);
            packetBuildingBuffer.PutInt(Encoding.UTF8.GetByteCount(value));
            packetBuildingBuffer.Put(Encoding.UTF8.GetBytes(value));
        }

        public void StartObject(string name)
        {
            PutVariableHeader(PacketVariable.TYPE_START_OBJECT, name);
        }

        /// <summary>
        /// Writes only the type byte and no name, because ReceiveTools checks for end-object before
        /// reading a name. Each StartObject needs one matching call.
        /// </summary>
        public void EndObject()
        {
            packetBuildingBuffer.Put((byte) PacketVariable.TYPE_END_OBJECT);
        }

        public void WriteBoolean(string name, bool val)
        {
            PutVariableHeader(PacketVariable.TYPE_BOOLEAN, name);
            // The reader treats any non-zero byte as true.
            packetBuildingBuffer.Put((byte) (val ? 1 : 0));
        }

        public void WriteNull(string name)
        {
            PutVariableHeader(PacketVariable.TYPE_NULL, name);
        }

        /// <summary>
        /// The caller must then write exactly length variables, each with its own header, because
        /// the reader calls ReadNextVariable that many times. For example, StartArray("xs", 2) is
        /// followed by two WriteInteger calls.
        /// </summary>
        public void StartArray(string name, short length)
        {
            PutVariableHeader(PacketVariable.TYPE_ARRAY, name);
            packetBuildingBuffer.PutShort(length);
        }

        /// <summary>
        /// Call this first on a fresh buffer, because ReceiveTools reads a short type before any
        /// variables.
        /// </summary>
        public void WritePacketType(short type)
        {
            packetBuildingBuffer.PutShort(type);
        }

        public void WriteByteArray(string name, byte[] value)
        {
            PutVariableHeader(PacketVariable.TYPE_BYTE_ARRAY, name);
            packetBuildingBuffer.PutInt(value.Length);
            packetBuildingBuffer.Put(value);
        }
    }
}
