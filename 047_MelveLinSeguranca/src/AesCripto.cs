/*
 * Holds a key and IV as byte arrays, either decoded from Base64 strings or passed in directly.
 * AesEncrypt and AesDecript call the ICriptografia Encrypt and Decrypt with those bytes, so Base64
 * text sits on the encrypted side.
 */
using System.Security.Cryptography;

namespace MelveLin.Seguranca
{
    public class AesCripto : Interfaces.ICriptografia
    {
        public byte[] Key { get; set; }
        public byte[] IV { get; set; }
        public string internalKey { get; set; }

        public AesCripto(string key)
        {
            internalKey = key;
            this.Key = Convert.FromBase64String(key);
            // Key and IV are both decoded from the same string here. internalKey keeps that text,
            // and the byte-array constructor leaves it null.
            this.IV = Convert.FromBase64String(key);
        }
        public AesCripto(byte[] key, byte[] iv)
        {
            this.Key = key;
            this.IV = iv;
        }
        public AesCripto(string key, string iv)
        {
            internalKey = key;
            this.IV = Convert.FromBase64String(iv);
            this.Key = Convert.FromBase64String(key);
        }
        public virtual string AesEncrypt(string text)
        {
            return Convert.ToBase64String(((Interfaces.ICriptografia)this).Encrypt(text, Key, IV));
        }
        public virtual string AesDecript(string text)
        {
            // The input must be valid Base64, or FromBase64String throws before Decrypt runs.
            return ((Interfaces.ICriptografia)this).Decrypt(Convert.FromBase64String(text), Key, IV);
        }

    }
}
