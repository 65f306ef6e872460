/*
 * Chooses the sandbox or production base address for an open banking API, its proxy and the
 * proxy's websocket hub from one boolean. It also builds random passwords from a fixed character
 * pool. The class keeps no state, so calls can come in any order.
 */
namespace MelveLin.Financeiro.Modulos
{
    public static class StoneOpenBankingUtils
    {
        private static readonly string URL_STONE_HOMOLOGACAO        = "https://sandbox-api.openbank.stone.com.br/";
        private static readonly string URL_STONE_PRODUCAO           = "https://api.openbank.stone.com.br/";
        private static readonly string URL_WEBSOCKET_PROXY_HOMOLOGACAO = "https://dev-proxyopenbanking.example//hubopenbanking";
        private static readonly string URL_WEBSOCKET_PROXY_PRODUCAO    = "https://proxyopenbanking.example/hubopenbanking";
        private static readonly string URL_PROXY_HOMOLOGACAO        = "https://dev-proxyopenbanking.example/";
        private static readonly string URL_PROXY_PRODUCAO           = "https://proxyopenbanking.example/";
        /// <summary>
        /// Pool of characters that GeraSenha indexes into. Every character here can appear in a
        /// generated password.
        /// </summary>
        private static readonly string CARACTERES_SENHA             = "ABCDEFJHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789^!$%&*";

        /// <summary>
        /// The three Url methods follow the same rule: true selects the homologation address and
        /// false selects production.
        /// </summary>
        public static string UrlStone(bool Sandbox)
        {
            if (Sandbox)
                return URL_STONE_HOMOLOGACAO;
            
            return URL_STONE_PRODUCAO;
        }

        public static string UrlWebSocketProxy(bool Sandbox)
        {
            if (Sandbox)
                return URL_WEBSOCKET_PROXY_HOMOLOGACAO;

            return URL_WEBSOCKET_PROXY_PRODUCAO;
        }

        public static string UrlProxy(bool Sandbox)
        {
            if (Sandbox)
                return URL_PROXY_HOMOLOGACAO;

            return URL_PROXY_PRODUCAO;
        }

        /// <summary>
        /// GetInt32(15, 30) excludes its upper bound, so the password has 15 to 29 characters. Each
        /// position takes a pool character at an index drawn from the cryptographic random
        /// generator, over the whole pool length.
        /// </summary>
        public static string GeraSenha()
        {
            string senha = "";
            int tamanhoSenha = System.Security.Cryptography.RandomNumberGenerator.GetInt32(15, 30);

            for (int i = 0; i < tamanhoSenha; i++)
                senha = senha + CARACTERES_SENHA[System.Security.Cryptography.RandomNumberGenerator.GetInt32(CARACTERES_SENHA.Length)].ToString();

            return senha;
        }
    }
}
