/*
 * Holds one named, typed value that ReceiveTools decodes and SendTools writes in the same wire
 * layout. Each constructor pairs a type code with a CLR value, and each typed getter casts that
 * value back. The getter used must therefore match the code the variable was built with. Objects
 * nest as a dictionary of child variables and arrays as an array of them, so a decoded packet
 * forms a tree.
 */
using System.Collections.Generic;

namespace GalbeVia.Net.Data
{
    public class PacketVariable
    {
        private static readonly NLog.Logger _log = NLog.LoggerFactory.GetLogger(typeof(PacketVariable).Name);
        private string name;
        private int type;
        private readonly object value;
        /// <summary>
        /// Wire type codes, each sent as one byte before the variable's name. TYPE_END_OBJECT
        /// closes an object and carries no name or value. TYPE_NULL carries a name but no value.
        /// </summary>
        public const int TYPE_INTEGER = 1;
        public const int TYPE_LONG = 2;
        public const int TYPE_FLOAT = 3;
        public const int TYPE_STRING = 4;
        public const int TYPE_START_OBJECT = 5;
        public const int TYPE_END_OBJECT = 6;
        public const int TYPE_BOOLEAN = 7;
        public const int TYPE_NULL = 8;
        public const int TYPE_ARRAY = 9;
        public const int TYPE_BYTE_ARRAY = 10;

        /// <summary>
        /// Takes any code and value without checking that they agree. ReceiveTools uses it for
        /// every decoded variable, including null values and the end-object marker.
        /// </summary>
        public PacketVariable(int type, string name, object value)
        {
            SetTypeAndName(type, name);
            this.value = value;
        }

        public PacketVariable(string name, int value)
        {
            SetTypeAndName(type: TYPE_INTEGER, name: name);
            this.value = value;
        }

        public PacketVariable(string name, long value)
        {
            SetTypeAndName(type: TYPE_LONG, name: name);
            this.value = value;
        }

        public PacketVariable(string name, double value)
        {
            SetTypeAndName(type: TYPE_FLOAT, name: name);
            this.value = value;
        }

        public PacketVariable(string name, string value)
        {
            SetTypeAndName(type: TYPE_STRING, name: name);
            this.value = value;
        }

        public PacketVariable(string name, bool value)
        {
            SetTypeAndName(type: TYPE_BOOLEAN, name: name);
            this.value = value;
        }

        public PacketVariable(string name, Dictionary<string, PacketVariable> value)
        {
            SetTypeAndName(type: TYPE_START_OBJECT, name: name);
            this.value = value;
        }

        public PacketVariable(string name, PacketVariable[] value)
        {
            SetTypeAndName(type: TYPE_ARRAY, name: name);
            this.value = value;
        }

        public PacketVariable(string name, byte[] value)
        {
            SetTypeAndName(type: TYPE_BYTE_ARRAY, name: name);
            this.value = value;
        }

        /// <summary>
        /// Type and name are set only here, from the constructors, and value is readonly, so a
        /// variable never changes after construction.
        /// </summary>
        private void SetTypeAndName(int type, string name)
        {
            this.type = type;
            this.name = name;
        }

        public int GetVarType()
        {
            return type;
        }

        public string GetName()
        {
            return name;
        }

        public object GetValue()
        {
            return value;
        }

        public PacketVariable[] GetArray()
        {
            return (PacketVariable[]) value;
        }

        public bool GetBoolean()
        {
            return (bool) value;
        }

        public double GetFloat()
        {
            return (double) value;
        }

        /// <summary>
        /// Unboxing needs the exact stored type. A variable built as new PacketVariable("n", 5L)
        /// holds a long, so GetInt throws InvalidCastException instead of converting it.
        /// </summary>
        public int GetInt()
        {
            return (int) value;
        }

        public long GetLong()
        {
            return (long) value;
        }

        public string GetString()
        {
            return (string) value;
        }

        public Dictionary<string, PacketVariable> GetObject()
        {
            return (Dictionary<string, PacketVariable>) value;
        }


        public byte[] GetByteArray()
        {
            return (byte[]) value;
        }
    }
}
