/*
 * Creates an RSA key pair for each instance and exposes the public half as a byte array assembled
 * by hand. The array holds fixed prefix bytes, then the modulus, then two fixed bytes, then the
 * public exponent fitted to three bytes. Decrypt imports the stored private parameters into a
 * fresh provider and decrypts with PKCS#1 v1.5 padding, since fOAEP is false.
 */
using System.Security.Cryptography;
using NLog;
using GalbeVia.Utils;
using UnityEngine;


namespace GalbeVia.Net.Crypto
{
    public class RsaCrypt
    {
        private static readonly Logger _log = LoggerFactory.GetLogger(typeof(RsaCrypt).Name);

        private static readonly int EXPONENTA_LENGTH_IN_BYTES = 3;
        private static readonly int RSA_KEY_LENGTH_BITS = 1024;

        private byte[] publicKey;

        private readonly byte[] publicKeyBeforeExponent = new byte[] {2, 3};

        private readonly byte[] publicKeyBeforeModulus = new byte[]
        {48, 129, 159, 48, 13, 6, 9, 42, 134, 72, 134, 247, 13, 1, 1, 1, 5, 0, 3
            , 129, 141, 0, 48, 129, 137, 2, 129, 129, 0};

        private RSAParameters RSAPrivateKey;

        private RSAParameters RSAPublicKey;

        public RsaCrypt()
        {
            FormKeys();
        }


        private void FormKeys()
        {
            var provider = new RSACryptoServiceProvider();
            RSAPublicKey = provider.ExportParameters(false);
            RSAPrivateKey = provider.ExportParameters(true);

            var exponent = RSAPublicKey.Exponent;
            var modus = RSAPublicKey.Modulus;

            // The exponent is round-tripped through an integer so that it fills exactly
            // EXPONENTA_LENGTH_IN_BYTES bytes at the end of the key.
            byte[] exponentOK = ByteTransformer.IntegerToBytes(ByteTransformer.BytesToInteger(exponent),
                EXPONENTA_LENGTH_IN_BYTES);

            // The length is the modulus, plus three exponent bytes, plus the 29-byte prefix, plus
            // two fixed bytes; a 128-byte modulus gives 128 + 3 + 29 + 2 = 162.
            int publicKeyLen = modus.Length + EXPONENTA_LENGTH_IN_BYTES + publicKeyBeforeModulus.Length +
                               publicKeyBeforeExponent.Length;
            publicKey = new byte[publicKeyLen];

            // The pieces are copied in order, and each destination offset is the sum of the
            // lengths written before it.
            System.Array.Copy(publicKeyBeforeModulus, publicKey, publicKeyBeforeModulus.Length);
            System.Array.Copy(modus, 0, publicKey, publicKeyBeforeModulus.Length, modus.Length);
            System.Array.Copy(publicKeyBeforeExponent, 0, publicKey,
                publicKeyBeforeModulus.Length + modus.Length, publicKeyBeforeExponent.Length);

            System.Array.Copy(exponentOK, 0, publicKey,
                publicKeyBeforeModulus.Length + modus.Length + publicKeyBeforeExponent.Length,
                EXPONENTA_LENGTH_IN_BYTES);
        }

        /// <summary>
        /// Logs every byte of the exponent and then of the modulus, one debug line per byte.
        /// </summary>
        private void DebugExpAndModus(byte[] exp, byte[] modus)
        {
            for (int i = 0; i < exp.Length; i++)
            {
                _log.Debug(exp[i].ToString());
            }
            for (int i = 0; i < modus.Length; i++)
            {
                _log.Debug(modus[i].ToString());
            }
        }

        /// <summary>
        /// Returns the stored array itself, not a copy, so a caller that changes it changes the key
        /// held here.
        /// </summary>
        public byte[] GetPublicKey()
        {
            return publicKey;
        }

        public byte[] Decrypt(byte[] data)
        {
            using (var provider = new RSACryptoServiceProvider(RSA_KEY_LENGTH_BITS))
            {
                provider.ImportParameters(RSAPrivateKey);
                return provider.Decrypt(data, false);
            }
        }
    }
}
