// Stand-in for PgpCore (an OpenPGP wrapper over BouncyCastle), which no registry serves here. Only the
// members the callers use are written: PGP(EncryptionKeys), EncryptionKeys(FileInfo) with a public key
// file, and PGP.EncryptStream(...). The OpenPGP work itself is done by BouncyCastle.Cryptography
// (Org.BouncyCastle.Bcpg.OpenPgp): the stream is written as a literal data packet, optionally
// compressed, encrypted to the public key's encryption subkey and, when armor is asked, ASCII-armored.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Org.BouncyCastle.Bcpg;
using Org.BouncyCastle.Bcpg.OpenPgp;
using Org.BouncyCastle.Security;
using PgpCore.Abstractions;

namespace PgpCore.Abstractions
{
    /// <summary>The keys an encryption uses (here: the recipients' public encryption keys).</summary>
    public interface IEncryptionKeys
    {
        IEnumerable<PgpPublicKey> EncryptKeys { get; }
    }
}

namespace PgpCore
{
    /// <summary>Public keys read from an armored or binary public key ring file.</summary>
    public class EncryptionKeys : IEncryptionKeys
    {
        private readonly List<PgpPublicKey> _encryptKeys;

        public EncryptionKeys(FileInfo publicKeyFile)
        {
            if (publicKeyFile == null)
                throw new ArgumentNullException(nameof(publicKeyFile));
            if (!publicKeyFile.Exists)
                throw new FileNotFoundException($"Public key file [{publicKeyFile.FullName}] does not exist.", publicKeyFile.FullName);

            using var keyStream = publicKeyFile.OpenRead();
            _encryptKeys = new List<PgpPublicKey> { LerChaveEncriptacao(keyStream) };
        }

        public IEnumerable<PgpPublicKey> EncryptKeys => _encryptKeys;

        /// <summary>The first usable encryption key of the ring (a subkey before the master key, as gpg does).</summary>
        private static PgpPublicKey LerChaveEncriptacao(Stream keyStream)
        {
            var bundle = new PgpPublicKeyRingBundle(PgpUtilities.GetDecoderStream(keyStream));
            var chaves = bundle.GetKeyRings().SelectMany(ring => ring.GetPublicKeys())
                               .Where(k => k.IsEncryptionKey && !k.IsRevoked())
                               .ToList();
            var chave = chaves.FirstOrDefault(k => !k.IsMasterKey) ?? chaves.FirstOrDefault();
            return chave ?? throw new ArgumentException("No encryption key found in the public key ring.");
        }
    }

    public class PGP : IDisposable
    {
        public IEncryptionKeys EncryptionKeys { get; }
        public SymmetricKeyAlgorithmTag SymmetricKeyAlgorithm { get; set; } = SymmetricKeyAlgorithmTag.TripleDes;
        public CompressionAlgorithmTag CompressionAlgorithm { get; set; } = CompressionAlgorithmTag.Uncompressed;
        public char FileType { get; set; } = PgpLiteralData.Binary;

        public PGP(IEncryptionKeys encryptionKeys)
        {
            EncryptionKeys = encryptionKeys ?? throw new ArgumentNullException(nameof(encryptionKeys));
        }

        /// <summary>
        /// Encrypts inputStream into outputStream. name is the literal data file name (empty when
        /// null); headers are the armor headers (used only with armor).
        /// </summary>
        public void EncryptStream(Stream inputStream, Stream outputStream, bool armor = true, bool withIntegrityCheck = true,
            string name = null, IDictionary<string, string> headers = null, bool oldFormat = false)
        {
            if (inputStream == null) throw new ArgumentNullException(nameof(inputStream));
            if (outputStream == null) throw new ArgumentNullException(nameof(outputStream));

            var saida = outputStream;
            ArmoredOutputStream armored = null;
            if (armor)
            {
                armored = new ArmoredOutputStream(outputStream);
                if (headers != null)
                    foreach (var header in headers)
                        armored.SetHeader(header.Key, header.Value);
                saida = armored;
            }

            var geradorCriptografia = new PgpEncryptedDataGenerator(SymmetricKeyAlgorithm, withIntegrityCheck, new SecureRandom());
            foreach (var chave in EncryptionKeys.EncryptKeys)
                geradorCriptografia.AddMethod(chave);

            using (var criptografado = geradorCriptografia.Open(saida, new byte[1 << 16]))
            {
                var geradorCompressao = CompressionAlgorithm != CompressionAlgorithmTag.Uncompressed
                    ? new PgpCompressedDataGenerator(CompressionAlgorithm)
                    : null;
                var destino = geradorCompressao != null ? geradorCompressao.Open(criptografado) : criptografado;

                var geradorLiteral = new PgpLiteralDataGenerator(oldFormat);
                using (var literal = geradorLiteral.Open(destino, FileType, name ?? string.Empty, DateTime.UtcNow, new byte[1 << 16]))
                {
                    inputStream.CopyTo(literal);
                }

                geradorCompressao?.Close();
            }

            armored?.Dispose();
        }

        public void Dispose()
        {
        }
    }
}
