/*
 * Base for the client's TCP framing and key exchange: each message travels as a two-byte
 * big-endian length followed by that many bytes. PerformHandshake swaps RSA for a per-connection
 * AES key and the server's timestamp. After that, SendSt encrypts outgoing packets with that key,
 * and ReceiveMessage returns raw frames for the caller to decrypt.
 */
using System;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using GalbeVia.Net.Crypto;
using GalbeVia.Utils;
using GalbeVia.Net.Events.ServerPackets;

namespace GalbeVia.Net
{
    public class Protocol
    {
        static readonly NLog.Logger _log = NLog.LoggerFactory.GetLogger(nameof(Protocol));

        protected static GalbeVia.Net.Crypto.RsaCrypt rsa;
        protected AesCrypt aes;

        /// <summary>
        /// Width of the length prefix; with two bytes a frame body can be announced up to 65535
        /// bytes, so 300 is sent as 0x01 0x2C.
        /// </summary>
        protected readonly static int LENGTH_OF_PACKET_LENGTH_BLOCK = 2;
        protected long connectionTime;

        protected string ip;
        protected int port;

        protected Socket socket;

        protected Protocol(string ip, int port)
        {
            this.ip = ip;
            this.port = port;
        }

        protected void WriteMessage(byte[] message)
        {
            byte[] buf = new byte[message.Length + LENGTH_OF_PACKET_LENGTH_BLOCK];
            Array.Copy(ByteTransformer.IntegerToBytes(message.Length, LENGTH_OF_PACKET_LENGTH_BLOCK), buf, LENGTH_OF_PACKET_LENGTH_BLOCK);
            Array.Copy(message, 0, buf, LENGTH_OF_PACKET_LENGTH_BLOCK, message.Length);

            // Send errors are ignored here; the socket's Connected state decides instead whether
            // the no-connection event is raised.
            try
            {
                socket.Send(buf);
            }
            catch(System.Exception) { }

            if(!socket.Connected)
            {
                GalbeVia.Net.Events.NetworkEvent.NotifyNoConnectionToServer();
            }
        }
        protected byte[] ReceiveMessage()
        {
            return ReadPacketBody(ReadLength());
        }
        protected int ReadLength()
        {
            var bytes = new byte[LENGTH_OF_PACKET_LENGTH_BLOCK];
            var countOfBytesReceived = socket.Receive(bytes);
            // Receive may return only one byte of the prefix, so the second is read into position
            // 1 before decoding.
            if (countOfBytesReceived == 1) socket.Receive(bytes, 1, 1, 0);
            var length = ByteTransformer.BytesToInteger(bytes, LENGTH_OF_PACKET_LENGTH_BLOCK);
            return length;
        }
        protected byte[] ReadPacketBody(int length)
        {
            var body = new byte[length];
            try
            {
                int received = 0;
                while ( received < length)
                {
                    var count = socket.Receive(body, received, length - received, 0);
                    // Zero bytes means the peer closed; that and other receive errors are logged,
                    // and the buffer is returned as filled so far.
                    if (count == 0) throw new SocketException((int) SocketError.ConnectionReset);
                    received += count;
                }
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogException(e);
            }
            return body;
        }

        protected void SendSt(SendTools st)
        {
            var arr = st.GetBytes();
            arr = aes.Encrypt(arr);
            WriteMessage(arr);
        }

        protected bool PerformHandshake()
        {
            WriteMessage(rsa.GetPublicKey());
            // The server's RSA-encrypted reply holds the AES-128 key followed by an 8-byte
            // timestamp. The key is mixed with the timestamp, the difference between server and
            // local time is stored, and the timestamp is sent back encrypted with the new key.
            // Errors propagate to the caller.
            byte[] KeyTimeStamp = rsa.Decrypt(ReceiveMessage());
            byte[] aesKey = new byte[AesCrypt.AES128_KEY_LENGTH];
            byte[] timestamp = new byte[ByteTransformer.BYTES_IN_LONG];
            Array.Copy(KeyTimeStamp, aesKey, aesKey.Length);
            Array.Copy(KeyTimeStamp, aesKey.Length, timestamp, 0, timestamp.Length);
            XorSecretKeyWithTimestamp(aesKey, timestamp);
            aes = new AesCrypt(aesKey);
            connectionTime = ByteTransformer.BytesToInteger(timestamp);
            NetworkManager.GetInstance().ServerTimeDifference = (int)(connectionTime - NetworkManager.CurrentUnixTime());
            byte[] crypted = aes.Encrypt(timestamp);
            WriteMessage(crypted);
            return true;
        }

        private void XorSecretKeyWithTimestamp(byte[] key, byte[] timestamp)
        {
            // Changes key bytes 4 to 7 only, each XORed with the timestamp byte at the same index;
            // bytes 0 to 3 stay as received.
            for (int i = 4; i < timestamp.Length; i++) key[i] = (byte)(key[i] ^ timestamp[i]);
        }
    }
}
