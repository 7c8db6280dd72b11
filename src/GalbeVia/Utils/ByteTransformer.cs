/*
 * Converts between integers and big-endian byte arrays, as the framing and handshake code uses
 * them.
 */
namespace GalbeVia.Utils
{
    public class ByteTransformer
    {

        static readonly NLog.Logger _log = NLog.LoggerFactory.GetLogger(nameof(ByteTransformer));
        public static readonly int BYTES_IN_LONG = 8;
        public static readonly int BITES_IN_BYTE = 8;

        public ByteTransformer()
        {

        }

        /// <summary>
        /// Reads the first byteLength bytes as a big-endian number, e.g. {0x01, 0x2C} with length 2
        /// gives 300; with more than four bytes, the earliest bytes are shifted out of the int.
        /// </summary>
        public static int BytesToInteger(byte[] bytes, int byteLength)
        {
            int result = 0;
            for (int i = 0; i < byteLength; i++)
            {
                result <<= BITES_IN_BYTE;
                result |= (bytes[i] & 0xFF);
            }
            return result;
        }

        /// <summary>
        /// Same decoding into a long over the whole array, as the handshake uses for its 8-byte
        /// timestamp.
        /// </summary>
        public static long BytesToInteger(byte[] bytes)
        {
            long value = 0;
            for (int i = 0; i < bytes.Length; ++i)
            {
                value <<= BITES_IN_BYTE;
                value |= (bytes[i] & 0xFF);
            }
            return value;
        }

        /// <summary>
        /// Writes all eight bytes, most significant first: byte i takes the bits shifted by (7 - i)
        /// * 8, so 300 ends in 0x01 0x2C.
        /// </summary>
        public static byte[] IntegerToBytes(long number)
        {
            byte[] bytes = new byte[BYTES_IN_LONG];
            for (int i = 7; i >= 0; i--)
            {
                bytes[i] = (byte)((number & (0xFFL << ((8 - i - 1) * 8))) >> ((8 - i - 1) * 8));
            }
            return bytes;
        }

        /// <summary>
        /// Keeps only the low bytes of number, e.g. 70000 with 2 bytes gives 0x11 0x70, which reads
        /// back as 4464.
        /// </summary>
        public static byte[] IntegerToBytes(long number, int bytes)
        {
            byte[] arr = new byte[bytes];
            for (int i = bytes - 1; i >= 0; i--)
            {
                arr[i] = (byte)((number & (0xFFL << ((bytes - i - 1) * 8))) >> ((bytes - i - 1) * 8));
            }
            return arr;
        }

        public static void PrintByteArray(byte[] arr)
        {
            for (int i = 0; i < arr.Length; i++) ;
            _log.Debug("");
        }
    }
}
