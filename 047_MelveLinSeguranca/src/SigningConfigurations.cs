/*
 * Each construction creates a new 2048-bit RSA key pair, private parameters included, and wraps it
 * as RSA-SHA256 signing credentials.
 */
using Microsoft.IdentityModel.Tokens;
using System.Security.Cryptography;

namespace MelveLin.Seguranca
{
    public class SigningConfigurations
    {
        public SecurityKey Key { get; }
        public SigningCredentials SigningCredentials { get; }

        public SigningConfigurations()
        {
            using (var provider = new RSACryptoServiceProvider(2048))
            {
                Key = new RsaSecurityKey(provider.ExportParameters(true));
            }

            SigningCredentials = new SigningCredentials(Key, SecurityAlgorithms.RsaSha256Signature);
        }
    }
}
