using System.Collections.Generic;
using System.Linq;
using System.Net;
using MelveLin.DTO.Models.Seguranca;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using Newtonsoft.Json.Linq;
using RestSharp;

namespace MelveLin.Application.AssistenteIA
{
    /// <summary>
    /// Sends a user's question to the Auto Assistente IA service and returns its answer as a list
    /// of lines. The service address is read from GER_PARAM_CORINGA (URL_AUTO_ASSISTENTE_IA) and
    /// falls back to the default address; the API key is the product's own.
    /// </summary>
    public class AssistenteIAModulo : BaseModulo
    {
        public const string ParametroUrl = "URL_AUTO_ASSISTENTE_IA";
        public const string UrlPadrao = "http://assistente-ia.example:8082/api/AssistenteIA/Consulta";

        public AssistenteIAModulo() : this(null)
        {
        }

        public AssistenteIAModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        public List<string> ObterDadosAssistenteIA(string pergunta)
        {
            if (string.IsNullOrWhiteSpace(pergunta))
                throw new BeltaroException("Informe a pergunta para o assistente.", null, (int)HttpStatusCode.PreconditionFailed);

            string url = new FuncoesGerais(DbContext).ObterParametroNaGerParamCoringa(ParametroUrl);
            if (string.IsNullOrWhiteSpace(url))
                url = UrlPadrao;

            var client = new RestClient(url);
            var request = new RestRequest(Method.POST);
            request.AddHeader("x-api-key", DadosSecretosModel.AutoAssistenteIaApiKey);
            request.AddJsonBody(new { pergunta });

            IRestResponse response = client.Execute(request);
            if (response.ResponseStatus != ResponseStatus.Completed || !response.IsSuccessful)
                throw new BeltaroException($"Falha ao consultar o assistente: {response.ErrorMessage ?? response.StatusDescription}", null, (int)HttpStatusCode.BadGateway);

            return ExtraiRespostas(response.Content);
        }

        /// <summary>
        /// Reads the answer: a JSON array of texts, an object carrying one ("respostas",
        /// "resposta", "dados" or "data"), a JSON string, or plain text split into its non-blank
        /// lines.
        /// </summary>
        public static List<string> ExtraiRespostas(string conteudo)
        {
            if (string.IsNullOrWhiteSpace(conteudo))
                return new List<string>();

            JToken token;
            try
            {
                token = JToken.Parse(conteudo);
            }
            catch (Newtonsoft.Json.JsonReaderException)
            {
                return Linhas(conteudo);
            }

            if (token is JObject objeto)
            {
                var campo = objeto.Properties()
                                  .FirstOrDefault(p => new[] { "respostas", "resposta", "dados", "data" }.Contains(p.Name.ToLowerInvariant()));
                if (campo == null)
                    return new List<string> { objeto.ToString(Newtonsoft.Json.Formatting.None) };
                token = campo.Value;
            }

            if (token is JArray lista)
                return lista.Select(i => i.Type == JTokenType.String ? (string)i : i.ToString(Newtonsoft.Json.Formatting.None))
                            .Where(s => !string.IsNullOrWhiteSpace(s))
                            .ToList();

            if (token.Type == JTokenType.String)
                return Linhas((string)token);

            return new List<string> { token.ToString(Newtonsoft.Json.Formatting.None) };
        }

        private static List<string> Linhas(string texto)
            => texto.Replace("\r\n", "\n")
                    .Split('\n')
                    .Select(l => l.Trim())
                    .Where(l => l.Length > 0)
                    .ToList();
    }
}
