/*
 * Decodes one received packet into a dictionary of named PacketVariables, joining messages that
 * were split across several packets first. The constructor reads a short type. Chunk types store
 * or append their payload in the static chunks table, which all instances share and which is keyed
 * by message id. Only when the last chunk arrives is the joined message re-read as a fresh packet.
 * Parsing then walks the buffer recursively: ReadNextVariable dispatches on each type byte to the
 * Read methods, which all advance one shared buffer position, so values must be read in wire
 * order.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace GalbeVia.Net.Data
{
    public class ReceiveTools
    {
        private static readonly NLog.Logger _log = NLog.LoggerFactory.GetLogger(typeof(ReceiveTools).Name);
        protected ByteBuffer buffer;
        protected short type;

        protected static readonly short TYPE_CHUNK_STARTED = 100;
        protected static readonly short TYPE_CHUNK_CONTINUED = 101;
        /// <summary>
        /// Static so that partial messages survive between the packets that carry them. An entry is
        /// removed once its message is complete.
        /// </summary>
        protected static Dictionary<int, WholeChunks> chunks = new Dictionary<int, WholeChunks>();
        public Dictionary<string, PacketVariable> packetVariables = new Dictionary<string, PacketVariable>();


        /// <summary>
        /// A start chunk is short 100, int chunk count, int message id, then payload. A continued
        /// chunk is short 101, int message id, then payload. Any other type is a whole packet whose
        /// variables follow the type short.
        /// </summary>
        public ReceiveTools(byte[] packet)
        {
            if (packet.Length < 1)
            {
                throw new Exception("PACKET SIZE IS 0");
            }

            buffer = new ByteBuffer(packet.Length);
            buffer.Put(packet);
            buffer.Position(0);
            type = buffer.GetShort();

            if (type == TYPE_CHUNK_STARTED)
            {
                int chunksCount = buffer.GetInt();
                int messageId = buffer.GetInt();

                byte[] notUsedYet = new byte[packet.Length - buffer.Position()];

                Array.Copy(packet, buffer.Position(), notUsedYet, 0, notUsedYet.Length);

                var chunk = new WholeChunks(chunksCount, notUsedYet);
                // A start chunk is never parsed, so PacketReady stays false. A repeated message id
                // makes Dictionary.Add throw out of the constructor.
                chunks.Add(messageId, chunk);
                return;
            }

            if (type == TYPE_CHUNK_CONTINUED)
            {
                int messageId = buffer.GetInt();

                byte[] notUsedYet = new byte[packet.Length - buffer.Position()];
                Array.Copy(packet, buffer.Position(), notUsedYet, 0, notUsedYet.Length);

                // An id with no stored start chunk throws KeyNotFoundException here, outside the
                // try below.
                var wc = chunks[messageId];
                wc.AddNewChunk(notUsedYet);
                if (wc.IsWholeComplete())
                {
                    // The joined payloads form a complete packet with its own leading type short.
                    // That type replaces the chunk type, so PacketReady turns true.
                    packet = wc.GetWholeMessage();
                    buffer = new ByteBuffer(packet.Length);
                    buffer.Put(packet);
                    buffer.Position(0);
                    type = buffer.GetShort();
                    chunks.Remove(messageId);
                }
                else
                {
                    return;
                }
            }

            // Parse errors are logged, not rethrown, so packetVariables may hold only the
            // variables read before the failure.
            try
            {
                Parse();
            }
            catch (Exception ex)
            {
                _log.Error("Failed to parse packet: " + ex);
            }
        }

        public short GetVarType()
        {
            return type;
        }

        public bool PacketReady()
        {
            return !(type == TYPE_CHUNK_STARTED || type == TYPE_CHUNK_CONTINUED);
        }

        public void Parse()
        {
            PacketVariable nextVar;
            while ((nextVar = ReadNextVariable()) != null)
            {
                packetVariables.Add(nextVar.GetName(), nextVar);
            }
        }

        /// <summary>
        /// Returns null only at the end of the buffer. An end-object byte gives a marker with no
        /// name read, which ReadObject uses to stop. TYPE_NULL and codes the switch does not list
        /// still read a name but give a null value.
        /// </summary>
        protected PacketVariable ReadNextVariable()
        {
            if (buffer.Position() >= buffer.Capacity())
            {
                return null;
            }
            int type = buffer.Get();
            if (type == PacketVariable.TYPE_END_OBJECT)
            {
                return new PacketVariable(type, "end-object", null);
            }
            string name = ReadVariableName();
            object value = null;
            switch (type)
            {
                case PacketVariable.TYPE_ARRAY:
                    value = ReadArray();
                    break;
                case PacketVariable.TYPE_BOOLEAN:
                    value = ReadBoolean();
                    break;
                case PacketVariable.TYPE_FLOAT:
                    value = ReadFloat();
                    break;
                case PacketVariable.TYPE_INTEGER:
                    value = ReadInteger();
                    break;
                case PacketVariable.TYPE_LONG:
                    value = ReadLong();
                    break;
                case PacketVariable.TYPE_START_OBJECT:
                    value = ReadObject();
                    break;
                case PacketVariable.TYPE_STRING:
                    value = ReadString();
                    break;
                case PacketVariable.TYPE_END_OBJECT:
                    break;
                case PacketVariable.TYPE_NULL:
                    break;
                case PacketVariable.TYPE_BYTE_ARRAY:
                    value = ReadByteArray();
                    break;
            }
            return new PacketVariable(type, name, value);
        }

        protected void ParseBuffer()
        {
            PacketVariable nextVar;
            while ((nextVar = ReadNextVariable()) != null)
            {
                packetVariables.Add(nextVar.GetName(), nextVar);
            }
        }

        protected bool IsBufferFull(ByteBuffer bb)
        {
            return bb.Position() == bb.Capacity();
        }

        public int ReadVariableType()
        {
            return buffer.Get();
        }

        /// <summary>
        /// The name length is a single byte, matching SendTools.PutVariableHeader, and the name
        /// bytes are decoded as UTF-8.
        /// </summary>
        public string ReadVariableName()
        {
            int var_name_size = buffer.Get();
            byte[] var_name = new byte[var_name_size];
            buffer.Get(var_name);
            string name = Encoding.UTF8.GetString(var_name);
            return name;
        }

        public int ReadInteger()
        {
            return buffer.GetInt();
        }

        public long ReadLong()
        {
            return buffer.GetLong();
        }

        public double ReadFloat()
        {
            return buffer.GetDouble();
        }

        /// <summary>
        /// A zero length returns an empty string before CheckSize runs. Any other length must fit
        /// in the bytes left.
        /// </summary>
        public string ReadString()
        {
            int var_value_size = buffer.GetInt();
            if (var_value_size == 0)
            {
                return string.Empty;
            }
            CheckSize(var_value_size);
            byte[] var_value = new byte[var_value_size];
            buffer.Get(var_value);
            string name = Encoding.UTF8.GetString(var_value);
            return name;
        }

        public bool ReadBoolean()
        {
            return buffer.Get() != 0;
        }

        /// <summary>
        /// The element count is a short, and each element carries its own type and name header. For
        /// example, a count of 2 followed by two integer variables gives an array of two
        /// TYPE_INTEGER entries.
        /// </summary>
        public PacketVariable[] ReadArray()
        {
            short array_size = buffer.GetShort();
            PacketVariable[] packet_variables = new PacketVariable[array_size];
            for (int i = 0; i < array_size; i++)
            {
                packet_variables[i] = ReadNextVariable();
            }
            return packet_variables;
        }

        /// <summary>
        /// Collects child variables until the end-object marker. If the buffer ends first,
        /// ReadNextVariable returns null and the GetVarType call throws, which the constructor
        /// logs. A duplicate child name makes Dictionary.Add throw.
        /// </summary>
        public Dictionary<string, PacketVariable> ReadObject()
        {
            Dictionary<string, PacketVariable> packet_variables = new Dictionary<string, PacketVariable>();
            PacketVariable nextVariable;
            do
            {
                nextVariable = ReadNextVariable();
                if (nextVariable.GetVarType() != PacketVariable.TYPE_END_OBJECT)
                {
                    packet_variables.Add(nextVariable.GetName(), nextVariable);
                }
            } while (nextVariable.GetVarType() != PacketVariable.TYPE_END_OBJECT);
            return packet_variables;
        }

        public byte[] ReadByteArray()
        {
            int size = buffer.GetInt();
            CheckSize(size);
            byte[] array = new byte[size];
            buffer.Get(array);
            return array;
        }

        /// <summary>
        /// Rejects negative sizes and sizes beyond the unread bytes. With capacity 20 and position
        /// 10, size 10 passes and size 11 throws.
        /// </summary>
        private void CheckSize(int size)
        {
            if (size < 0 || size > buffer.Capacity() - buffer.Position())
            {
                throw new Exception("INVALID VALUE SIZE");
            }
        }
    }
}
