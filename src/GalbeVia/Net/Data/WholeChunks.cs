/*
 * Collects the payloads of one chunked message in arrival order and joins them into a single byte
 * array once the declared count has arrived.
 */
using System;

namespace GalbeVia.Net.Data
{
    public class WholeChunks

    {
        private static readonly NLog.Logger _log = NLog.LoggerFactory.GetLogger(typeof(WholeChunks).Name);
        public byte[][] chunks;
        public int chunksCount;
        public int chunksReceived;
        public int finalBufferSize;


        public WholeChunks(int chunksCount, byte[] firstChunk)
        {
            if (chunksCount < 1)
            {
                throw new ArgumentOutOfRangeException("chunksCount");
            }
            this.chunksCount = chunksCount;
            chunks = new byte[1][];
            AddNewChunk(firstChunk);
        }

        public void AddNewChunk(byte[] chunk)
        {
            if (chunksReceived >= chunksCount)
            {
                throw new InvalidOperationException("TOO MANY CHUNKS");
            }
            // Storage grows by doubling but never past chunksCount. For a count of 5 the lengths
            // go 1, 2, 4, 5, so a complete set fills the array exactly.
            if (chunksReceived == chunks.Length)
            {
                Array.Resize(ref chunks, (int) Math.Min((long) chunks.Length * 2, chunksCount));
            }
            chunks[chunksReceived++] = chunk;
            // The checked addition throws OverflowException if the joined size would go beyond int
            // range.
            finalBufferSize = checked(finalBufferSize + chunk.Length);
        }

        public bool IsWholeComplete()
        {
            return chunksCount == chunksReceived;
        }

        /// <summary>
        /// Meant for use after IsWholeComplete returns true. Before that, slots past the received
        /// chunks can be null and make the copy throw.
        /// </summary>
        public byte[] GetWholeMessage()
        {
            byte[] result = new byte[finalBufferSize];
            int index = 0;
            for (int i = 0; i < chunks.Length; i++)
            {
                Array.Copy(chunks[i], 0, result, index, chunks[i].Length);
                index += chunks[i].Length;
            }
            return result;
        }
    }
}
