/*
 * Fixes the open banking proxy application settings at construction. The sandbox flag picks
 * between a set of literal values and a set whose client id is read from
 * Seguranca.DadosSecretosModel.
 */
namespace MelveLin.DTO.Models.Financeiro
{
    public class AutorizacaoProxyOpenBankingModel
    {
        private bool sandbox;
        public string clientId { get; private set; }
        public string appName { get; private set; }
        public string redirectUri { get; private set; }
        public AutorizacaoProxyOpenBankingModel(bool sandbox)
        {
            this.sandbox = sandbox;

            if (this.sandbox)
            {
                clientId = "<SANDBOX_CLIENT_ID>";
                appName = "MelveLin";
                redirectUri = "https://localhost:3030";
            }
            else
            {
                clientId = Seguranca.DadosSecretosModel.StoneBankingClientId;
                appName = "MelveLin";
                redirectUri = "https://test";
            }
        }

        /// <summary>
        /// Returns the flag given to the constructor, which nothing can change afterwards.
        /// </summary>
        public bool isSandbox()
        {
            return sandbox;
        }
    }
}
