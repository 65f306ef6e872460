using System.Net.Http;
using System.Text;
using MelveLin.ExceptionManager;
using MelveLin.Infra;
using Newtonsoft.Json;

namespace MelveLin.Utils
{
    public partial class HTMLModulo
    {
        /// <summary>
        /// Tag of conexao.dat with the address of the service that runs a page's JavaScript and
        /// gives back the resulting HTML (it receives ExecutaJSModel and answers
        /// RespotaExecutaJSModel as JSON).
        /// </summary>
        public const string TagUrlExecutaJS = "URL_EXECUTAJS";

        private static readonly HttpClient ClienteExecutaJS = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };

        /// <summary>
        /// Sends the HTML to the JavaScript service and returns the HTML after its scripts ran.
        /// Without the service's address, an error answer, or a Codigo other than 200 in the
        /// answer, it throws BeltaroException.
        /// </summary>
        static string ExecuteJS(string html)
        {
            var url = ConexaoDatModelFactory.TagConexaoDatParam(TagUrlExecutaJS);
            if (string.IsNullOrWhiteSpace(url))
            {
                throw new BeltaroException($"Serviço de execução de JavaScript não configurado ([{TagUrlExecutaJS}] no conexao.dat).");
            }

            var corpo = JsonConvert.SerializeObject(new ExecutaJSModel { HTML = html });
            using var conteudo = new StringContent(corpo, Encoding.UTF8, "application/json");
            using var resposta = ClienteExecutaJS.PostAsync(url, conteudo).GetAwaiter().GetResult();
            var texto = resposta.Content.ReadAsStringAsync().GetAwaiter().GetResult();

            if (!resposta.IsSuccessStatusCode)
            {
                throw new BeltaroException("Erro ao executar o JavaScript do template: " + texto, (int)resposta.StatusCode);
            }

            var retorno = JsonConvert.DeserializeObject<RespotaExecutaJSModel>(texto);
            if (retorno == null || retorno.Codigo != 200)
            {
                throw new BeltaroException("Erro ao executar o JavaScript do template: " + (retorno?.HTML ?? texto));
            }

            return retorno.HTML;
        }
    }
}
