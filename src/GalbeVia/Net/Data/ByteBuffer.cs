/*
 * A fixed-size byte array with one cursor shared by reading and writing. Put methods encode a
 * value, copy it in at the cursor and advance it; Get methods copy bytes out from the cursor and
 * advance it. Integers pass through ByteTransformer at fixed widths (1 byte for bool, 2, 4 or 8),
 * doubles are byte-reversed, and strings are raw UTF-8. Because the cursor is shared, a caller
 * that writes and then reads must first move it back with Position(int).
 */
using System;
using System.Text;
using NLog;
using GalbeVia.Utils;

namespace GalbeVia.Net.Data
{
    public class ByteBuffer
    {
        private static readonly Logger _log = LoggerFactory.GetLogger(typeof(ByteBuffer).Name);
        private readonly byte[] array;
        private readonly int capacity;
        private int position;

        public ByteBuffer(int capacity)
        {
            this.capacity = capacity;
            array = new byte[capacity];
        }

        public void Put(byte[] arr)
        {
            // The check runs before copying, so a rejected block leaves the cursor unchanged; with
            // capacity 20 and position 16, an 8-byte block needs 24 and throws.
            if (arr.Length + position > capacity) throw new ArgumentOutOfRangeException("Buffer size is " + capacity + " and with that block must have minium " + (arr.Length + position));
            System.Array.Copy(arr, 0, array, position, arr.Length);
            position += arr.Length;
        }

        public void Put(byte b)
        {
            // Unlike Put(byte[]), this has no capacity check, so writing past the end raises the
            // runtime's IndexOutOfRangeException.
            array[position++] = b;
        }

        public void PutInt(int val)
        {
            Put(ByteTransformer.IntegerToBytes(val, 4));
        }

        public void PutLong(long val)
        {
            Put(ByteTransformer.IntegerToBytes(val, 8));
        }

        public void PutDouble(double val)
        {
            // BitConverter uses the machine's byte order; reversing here and again in GetDouble
            // keeps writing and reading symmetric.
            var bytes = BitConverter.GetBytes(val);
            System.Array.Reverse(bytes);
            Put(bytes);
        }

        public void PutString(string val)
        {
            // No length prefix or terminator is written, so a reader must already know the byte
            // count.
            Put(Encoding.UTF8.GetBytes(val));
        }

        public void PutBool(bool val)
        {
            Put(ByteTransformer.IntegerToBytes(!val ? 0 : 1, 1));
        }

        public void PutShort(short val)
        {
            Put(ByteTransformer.IntegerToBytes(val, 2));
        }

        public int Position()
        {
            return position;
        }

        public void Position(int newPosition)
        {
            position = newPosition;
        }

        public int Capacity()
        {
            return capacity;
        }

        public short GetShort()
        {
            var retval = (short) ByteTransformer.BytesToInteger(ReturnBytesCount(2));
            return retval;
        }

        public ushort GetUShort()
        {
            var retval = (ushort) ByteTransformer.BytesToInteger(ReturnBytesCount(2));
            return retval;
        }

        public int GetInt()
        {
            var retval = (int) ByteTransformer.BytesToInteger(ReturnBytesCount(4));
            return retval;
        }

        public byte Get()
        {
            return array[position++];
        }

        public void Get(byte[] b)
        {
            System.Array.Copy(array, position, b, 0, b.Length);
            position += b.Length;
        }

        /// <summary>
        /// This is the shared step for the fixed-width getters: it copies exactly count bytes into
        /// a fresh array so ByteTransformer sees only that value.
        /// </summary>
        private byte[] ReturnBytesCount(int count)
        {
            var tmpByte = new byte[count];
            System.Array.Copy(array, position, tmpByte, 0, count);
            position += count;
            return tmpByte;
        }

        public long GetLong()
        {
            var retval = ByteTransformer.BytesToInteger(ReturnBytesCount(8));
            return retval;
        }

        public double GetDouble()
        {
            var retval = ReturnBytesCount(8);
            System.Array.Reverse(retval);
            var dbl = BitConverter.ToDouble(retval, 0);
            return dbl;
        }

        /// <summary>
        /// This returns the backing array itself at full capacity, including bytes past the cursor,
        /// not a copy.
        /// </summary>
        public byte[] Array()
        {
            return array;
        }
    }
}
