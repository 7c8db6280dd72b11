/*
 * Compares byte arrays by content so they can serve as dictionary or set keys.
 */
using System;
using System.Collections.Generic;
using GalbeVia.Utils;

namespace GalbeVia.Utils
{
    public class ByteArrayComparer : IEqualityComparer<byte[]>
    {
        static readonly NLog.Logger _log = NLog.LoggerFactory.GetLogger(nameof(ByteArrayComparer));

        public ByteArrayComparer()
        {
        }

        public bool Equals(byte[] left, byte[] right)
        {
            if (left == null || right == null)
            {
                // Two nulls are equal; a null and a non-null array are not.
                return left == right;
            }

            if(left.Length != right.Length)
            {
                return false;
            }            
            for (var i = 0; i < left.Length; i++)
                if (left[i] != right[i]) return false;
            return true;
        }

        public int GetHashCode(byte[] key)
        {
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }
            int hash = 0;
            foreach(var b in key)
            {
                // The hash is the plain sum of the bytes, e.g. {1, 2, 3} gives 6; equal arrays
                // always hash alike, and arrays with the same bytes in another order collide.
                hash += b;
            }
            return hash;
        }        
    }
}
