using Azure.Identity;
using Azure.Security.KeyVault.Secrets;
using MelveLin.ExceptionManager;
using MelveLin.Infra;
using System;
using System.Threading.Tasks;

namespace MelveLin.Financeiro.Modulos
{
    /// <summary>
    /// Reads secrets (such as the Equals SFTP private key) from the Azure Key Vault whose address
    /// is the [URL_KEYVAULT] tag of conexao.dat, signing in with the Azure default credential
    /// (environment, managed identity...).
    /// </summary>
    public class KeyVaultModulo
    {
        public const string TagUrlKeyVault = "URL_KEYVAULT";

        /// <summary>
        /// Returns the text of the named secret (a private key in OpenSSH/PEM text).
        /// </summary>
        public async Task<string> ObterChavePrivadaAsync(string nomeSegredo)
        {
            var url = ConexaoDatModelFactory.TagConexaoDatParam(TagUrlKeyVault);
            if (string.IsNullOrWhiteSpace(url))
                throw new BeltaroException($"O endereço do cofre de chaves não está configurado ([{TagUrlKeyVault}] no conexao.dat).", 412);

            var cliente = new SecretClient(new Uri(url), new DefaultAzureCredential());
            KeyVaultSecret segredo = await cliente.GetSecretAsync(nomeSegredo);

            if (string.IsNullOrEmpty(segredo?.Value))
                throw new BeltaroException($"O segredo [{nomeSegredo}] está vazio no cofre de chaves.", 412);

            return segredo.Value;
        }
    }
}
