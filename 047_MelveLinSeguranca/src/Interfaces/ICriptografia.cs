using System.Security.Cryptography;
using System.IO;

namespace MelveLin.Seguranca.Interfaces;

/// <summary>
/// Interface base de criptografia do sistema
/// Later, can be expanded by many encryption methods, sama way
/// </summary>
public interface ICriptografia
{
    /// <summary>
    /// A encription key, used to crypt something
    /// </summary>
    /// <value>Byte array representing a key</value>
    byte[] Key { get; set; }

    /// <summary>
    /// A IV, used to add safety to crypt methods
    /// </summary>
    /// <value>Byte array representing a IV</value>
    byte[] IV { get; set; }

    /// <summary>
    /// Encrypt a string using Aes
    /// </summary>
    /// <param name="plaintext">The string to be encrypted</param>
    /// <param name="key">The access key, who will encrypt it</param>
    /// <param name="iv">IV of security</param>
    /// <returns>byte array, use to write what you want</returns>
    public byte[] Encrypt(string plaintext, byte[] key, byte[] iv)
    {
        byte[] returned;
        using (Aes aesAlg = Aes.Create())
        {
            aesAlg.BlockSize= 128;
            aesAlg.KeySize  = 256;

            aesAlg.Key = key;
            aesAlg.IV = iv;
            // PKCS7 padding makes the ciphertext length the next multiple of 16 above the
            // plaintext's UTF-8 byte count. For example, 5 bytes become 16, and exactly 16 bytes
            // become 32 because a whole block of padding is added. Decrypt has to use the same
            // padding and mode to reverse this.
            aesAlg.Padding = PaddingMode.PKCS7;
            // CBC needs the same IV at decryption as was used here. The IV is not written into the
            // output, so the caller has to keep it alongside the ciphertext.
            aesAlg.Mode = CipherMode.CBC;

            // Create an encryptor to perform the stream transform.
            ICryptoTransform encryptor = aesAlg.CreateEncryptor(aesAlg.Key, aesAlg.IV);

            using (MemoryStream msEncrypt = new MemoryStream()){
                using( CryptoStream cryptoStream = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write)){
                    // The text is encoded as UTF-8, so characters outside ASCII, such as "ç", take
                    // more than one byte. The ciphertext length follows the byte count, not the
                    // character count.
                    byte[] dataEncrypted = System.Text.Encoding.UTF8.GetBytes(plaintext);
                    cryptoStream.Write(dataEncrypted, 0, dataEncrypted.Length);
                }

                // The array is read only after the CryptoStream block has closed. Closing the
                // stream is what writes the final padded block, and reading earlier would return
                // output without that last block.
                returned = msEncrypt.ToArray();
            }

        }

        return returned;
    }

    /// <summary>
    /// Decrypt a byte array as string using Aes
    /// </summary>
    /// <param name="ciphertext">Byte array, to be decrypted</param>
    /// <param name="key">Access key, of decryption</param>
    /// <param name="iv">IV security</param>
    /// <returns>A string containing the result of Decryption</returns>
    public string Decrypt(byte[] ciphertext, byte[] key, byte[] iv)
    {
        // This empty string is returned only when nothing overwrites it. Any successful pass
        // through the streams replaces it, even when the decrypted text is itself empty.
        string returned = string.Empty;
        using (Aes aesAlg = Aes.Create())
        {
            aesAlg.BlockSize = 128;
            aesAlg.KeySize = 256;

            aesAlg.Key = key;
            aesAlg.IV = iv;
            aesAlg.Padding = PaddingMode.PKCS7;
            aesAlg.Mode = CipherMode.CBC;

            // Create a decryptor to perform the stream transform.
            ICryptoTransform decryptor = aesAlg.CreateDecryptor(aesAlg.Key, aesAlg.IV);

            using (MemoryStream msEncrypt = new MemoryStream(ciphertext)){
                // Reading through the CryptoStream decrypts the data and strips the PKCS7 padding
                // at the end of the stream. A wrong key or IV, or ciphertext whose length is not a
                // multiple of 16, normally fails here with a CryptographicException instead of
                // returning text.
                using( CryptoStream cryptoStream = new CryptoStream(msEncrypt, decryptor, CryptoStreamMode.Read)){
                    using (MemoryStream output = new MemoryStream())
                    {
                        // CopyTo reads the stream to its end, which is where the padding is
                        // checked and removed.
                        cryptoStream.CopyTo(output);

                        byte[] desconhecido = output.ToArray();
                        // The bytes are decoded as UTF-8 to match Encrypt. Bytes that are not
                        // valid UTF-8 become replacement characters instead of raising an error.
                        returned = System.Text.Encoding.UTF8.GetString(desconhecido);
                    }
                }
            }

        }

        return returned;
    }

    /// <summary>
    /// Factory that generates a new key and IV
    /// </summary>
    public void nextKeyIV()
    {
        // Aes.Create defaults to a 256-bit key, so the key generated here is 32 bytes. The IV is
        // always 16 bytes, which is one AES block.
        Aes aesAlg = Aes.Create();
        aesAlg.GenerateKey();
        aesAlg.GenerateIV();

        // Both properties are replaced together, so the new key is always paired with a new IV.
        // Data encrypted with the previous values can no longer be decrypted once these are
        // overwritten, unless the old values were saved first.
        Key     = aesAlg.Key;
        IV      = aesAlg.IV;
    }
}
