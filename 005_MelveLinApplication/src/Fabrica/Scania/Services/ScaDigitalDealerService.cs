using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.Fabrica.Ixrano.Modulos;
using RestSharp;
using System;
using System.Data;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    /// <summary>
    /// HTTP client of the maker's Digital Dealer (DD) REST API, shared by the work order, job,
    /// labour, part and tag services. The API address (URL_API_DD), the token address
    /// (URL_TOKEN_DD), its user and password (USUARIO_TOKEN_DD, SENHA_TOKEN_DD) and the
    /// organization (ORGANIZACAO_ID_DD) come from the branch's SCA_PARAMETRO row.
    /// Resources are addressed as organizations/{organizacao}/workorders/{workOrderId}/jobs/{jobId}/
    /// labours|parts/{id}; bodies and answers are JSON, and a created resource answers with its "id".
    /// </summary>
    public abstract class ScaDigitalDealerService : BaseModulo
    {
        protected ScaDigitalDealerService(IMelveLinDbContext dbContext) : base(dbContext) { }

        /// <summary>
        /// Bearer token of the DD API: OAuth2 password grant on URL_TOKEN_DD.
        /// </summary>
        protected string ObterTokenDigitalDealer(ScaParametroModel param)
        {
            if (string.IsNullOrEmpty(param.UrlTokenDd) || string.IsNullOrEmpty(param.UsuarioTokenDd) || string.IsNullOrEmpty(param.SenhaTokenDd))
                throw new BeltaroException("Parâmetros de token do Digital Dealer não informados (SCA_PARAMETRO).");

            var client = new RestClient(param.UrlTokenDd);
            var request = new RestRequest(Method.POST);
            request.AddHeader("Content-Type", "application/x-www-form-urlencoded");
            request.AddParameter("grant_type", "password");
            request.AddParameter("username", param.UsuarioTokenDd);
            request.AddParameter("password", param.SenhaTokenDd);

            var response = client.Execute(request);
            if (!response.IsSuccessful)
                throw new BeltaroException("Erro ao obter token do Digital Dealer: " + (response.ErrorMessage ?? response.Content));

            return JObject.Parse(response.Content).Value<string>("access_token");
        }

        /// <summary>
        /// Sends one call to the DD API and returns the answer's body; an answer other than 2xx
        /// throws with the status and the body, so the queue row is marked as failed.
        /// </summary>
        protected string EnviaDigitalDealer(ScaParametroModel param, Method metodo, string recurso, object corpo = null)
        {
            var response = ExecutaDigitalDealer(param, metodo, recurso, corpo);
            if (!response.IsSuccessful)
                throw new BeltaroException("Digital Dealer " + metodo + " " + recurso + ": " + (int)response.StatusCode + " " + (response.ErrorMessage ?? response.Content));

            return response.Content;
        }

        private IRestResponse ExecutaDigitalDealer(ScaParametroModel param, Method metodo, string recurso, object corpo)
        {
            if (string.IsNullOrEmpty(param.UrlApiDd))
                throw new BeltaroException("URL da API do Digital Dealer não informada (SCA_PARAMETRO.URL_API_DD).");

            var client = new RestClient(param.UrlApiDd.TrimEnd('/'));
            var request = new RestRequest("organizations/" + param.OrganizacaoIdDd + "/" + recurso, metodo);
            request.AddHeader("Authorization", "Bearer " + ObterTokenDigitalDealer(param));
            request.AddHeader("Accept", "application/json");
            if (corpo != null)
                request.AddParameter("application/json", JsonConvert.SerializeObject(corpo), ParameterType.RequestBody);

            return client.Execute(request);
        }

        /// <summary>
        /// Sends one call to the DD API for the Kafka side: an answer other than 2xx does not throw
        /// but comes back as the result built by comErro (status code and body), which the caller
        /// checks through its Erro. A 2xx answer is read into T (an empty body gives a new T).
        /// </summary>
        protected T ConsultaDigitalDealer<T>(ScaParametroModel param, Method metodo, string recurso, Func<ScaErroResult, T> comErro, object corpo = null, Action<T, IRestResponse> complementa = null) where T : new()
        {
            var response = ExecutaDigitalDealer(param, metodo, recurso, corpo);
            if (!response.IsSuccessful)
                return comErro(new ScaErroResult
                {
                    StatusCode = ((int)response.StatusCode).ToString(),
                    Mensagem = response.ErrorMessage ?? response.Content
                });

            var resultado = string.IsNullOrWhiteSpace(response.Content) ? new T() : JsonConvert.DeserializeObject<T>(response.Content);
            complementa?.Invoke(resultado, response);
            return resultado;
        }

        /// <summary>
        /// The Kafka event (SCA_KAFKA row) a DD call of the Kafka side comes from: ScaOrigemRequest
        /// carries its ID_KAFKA in Sequencia. Its KEY_KAFKA is the work order id and its message
        /// names the job of a labour or part event.
        /// </summary>
        protected ScaKafkaModel EventoKafka(ScaOrigemRequest origem)
        {
            var evento = new ScaKafkaModulo(DbContext).ObterRegistroScaKafka(new ScaKafkaBaseModel { IdKafka = origem.Sequencia });
            if (evento == null)
                Obrigatorio(null, "Evento Kafka", origem.Sequencia);
            return evento;
        }

        /// <summary>
        /// workorders/{workOrderId}/jobs/{jobId} of the event; jobId, when not given, is the job
        /// named in the event's labour or part section.
        /// </summary>
        protected string RecursoJobEvento(ScaOrigemRequest origem, string jobId = null)
        {
            var evento = EventoKafka(origem);
            if (string.IsNullOrEmpty(jobId))
            {
                var payload = System.Text.Json.JsonSerializer.Deserialize<KafkaPayload>(evento.MensagemKafka);
                jobId = payload.partAdded?.jobId ?? payload.partUpdated?.jobId ?? payload.partRemoved?.jobId
                        ?? payload.labourAdded?.jobId ?? payload.labourUpdated?.jobId ?? payload.labourRemoved?.jobId;
            }
            return "workorders/" + Obrigatorio(evento.KeyKafka, "Work order", origem.Sequencia) + "/jobs/" + Obrigatorio(jobId, "Job", origem.Sequencia);
        }

        /// <summary>
        /// Work order id kept on the attendance (SCA_OFI_ATENDIMENTO.WORKORDER_ID).
        /// </summary>
        protected string WorkOrderIdAtendimento(long seqAtendimento, IDbTransaction transaction = null)
        {
            var atendimento = new ScaOfiAtendimentoModulo(DbContext).ObterRegistroScaOfiAtendimento(new ScaOfiAtendimentoBaseModel { SeqAtendimento = seqAtendimento }, transaction);
            return Obrigatorio(atendimento?.WorkorderId, "Work order", seqAtendimento);
        }

        /// <summary>
        /// Resource of the re-sent job on the attendance's new work order: the job the request got
        /// when it was sent again (the cancellation record pairing its old job id with the new one).
        /// </summary>
        protected string RecursoJobRegravado(long seqAtendimento, string jobIdAntigo, IDbTransaction transaction)
        {
            var workOrderId = WorkOrderIdAtendimento(seqAtendimento, transaction);
            var cancelamento = new ScaCancelamentoJobDdService(DbContext).ObterRegistroScaCancelamentoJobDdPorJobId(jobIdAntigo, transaction);
            return "workorders/" + workOrderId + "/jobs/" + Obrigatorio(cancelamento?.JobidNew, "Job", seqAtendimento);
        }

        /// <summary>
        /// The "id" of the resource the DD API created.
        /// </summary>
        protected static string IdCriado(string resposta)
        {
            if (string.IsNullOrEmpty(resposta))
                return null;
            return JObject.Parse(resposta).Value<string>("id");
        }

        protected static string Obrigatorio(string id, string descricao, long sequencia)
        {
            if (string.IsNullOrEmpty(id))
                throw new BeltaroException(descricao + " do Digital Dealer não encontrado para a sequência " + sequencia + ".");
            return id;
        }
    }
}
