/*
 * Sends a vehicle proposal's situation to the RENNOTIA CRM and stores it locally, for the proposal
 * itself and for the client's other open proposals. SalvarSituacaoPropostaRennotia stores a
 * situation chosen locally, and VerificarCategoriaEspecificaoVeiculoRennotia checks whether a
 * proposal holds Trucks/Bus vehicles or models. EnviarSituacaoProposta builds a status body from
 * the stored situation and a CRM quote, posts it through StatusQuotePost, and writes the returned
 * status id back. Every module and the CRM service built in the constructor share the DbContext
 * inherited from BaseModulo.
 */
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.RENNOTIA.Modulo;
using MelveLin.Infra.Modulos;
using MelveLin.Veiculo.Modulo;
using RestSharp;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace MelveLin.Application.Fabrica.RENNOTIA.Services
{
    public class RennotiaIntegracaoEnvioPropostaSituacaoService : BaseModulo
    {
        public const string NOME_ARQUIVO = "PropostasImportadas.csv";
        private readonly RennotiaPropostaModulo rennotiaPropostaModulo;
        private readonly VeiPropostaModulo veiPropostaModulo;
        private readonly RennotiaIntegracaoCrmService integracaoCrmService;
        private readonly RENNOTIAParametroModulo rennotiaParametroModulo;
        private readonly RennotiaIntegracaoEnvioPropostaService rennotiaIntegracaoEnvioProposta;

        /// <summary>
        /// Every module gets the same inherited DbContext, so their reads and writes go through one
        /// context.
        /// </summary>
        public RennotiaIntegracaoEnvioPropostaSituacaoService()
        {
            integracaoCrmService = new RennotiaIntegracaoCrmService(DbContext);
            rennotiaPropostaModulo = new RennotiaPropostaModulo(DbContext);
            veiPropostaModulo = new VeiPropostaModulo(DbContext);
            rennotiaParametroModulo = new RENNOTIAParametroModulo(DbContext);
            rennotiaIntegracaoEnvioProposta = new RennotiaIntegracaoEnvioPropostaService(DbContext);
        }

        /// <summary>
        /// The client's other open proposals get the new situation before the requested proposal
        /// does. The returned string is whatever the proposal module reports for the requested
        /// proposal.
        /// </summary>
        public string SalvarSituacaoPropostaRennotia(AlterarStatusPropostaRennotiaRequest request)
        {
            SalvarSituacaoPropostasDuplicadasRennotia(request);
            return veiPropostaModulo.SalvarSituacaoPropostaRennotia(request);
        }

        /// <summary>
        /// Returns a message when the proposal has Trucks/Bus items and throws otherwise, so
        /// callers can treat any return as a positive answer.
        /// </summary>
        public string VerificarCategoriaEspecificaoVeiculoRennotia(AlterarStatusPropostaRennotiaRequest request)
        {
            // INTEGRA O CADASTRO DO CLIENTE RENNOTIA PARA PODER VERIFICAR OS VEÍCULOS
            rennotiaIntegracaoEnvioProposta.IntegraCadastroClienteRennotia(request.Empresa, request.Revenda, request.Cliente);

            // A proposal with no quote rows fails with code 412 before the vehicle checks run.
            if (!rennotiaPropostaModulo.ObterQuote(request.Empresa, request.Revenda, request.Proposta).Any())
                throw new BeltaroException("Nenhuma proposta encontrada!", null, 412);
            // Vehicle details are checked before direct-sale model details, so a proposal that has
            // both gets the "veículo(s)" message.
            if (rennotiaPropostaModulo.ObterDetailQuote(request.Empresa, request.Revenda, request.Proposta).Any())
                return "Proposta contém veículo(s) com a especificação de categoria do tipo Trucks/Bus!";

            if (rennotiaPropostaModulo.ObterDetailQuoteVendaDireta(request.Empresa, request.Revenda, request.Proposta).Any())
                return "Proposta contém modelo(s) com a especificação de categoria do tipo Trucks/Bus!";

            // Reached only when the quote exists but neither detail query returns rows.
            throw new BeltaroException("Essa proposta não possui nenhum veículo com a especificação de categoria do tipo Trucks/Bus!", null, 412);
        }

        /// <summary>
        /// propostasDuplicadas must not be null, because Any() is called on it. The id returned by
        /// the CRM is written to the main proposal and then to each duplicate.
        /// </summary>
        public StatusPropostaDto EnviarSituacaoProposta(int empresa, int revenda, long proposta, List<PropostaDuplicada> propostasDuplicadas, QuoteDto quote)
        {
            // With no quote there is no CRM call and no database change, and the caller gets an
            // empty status.
            if (quote == null)
                return new StatusPropostaDto();

            var url = rennotiaParametroModulo.ObterUrlStatusPropostaVeiculo(empresa, revenda);
            var credenciais = new EnviaPropostaRequest { Empresa = empresa, Revenda = revenda, UrlEnvioProposta = url };

            var dadosProposta = veiPropostaModulo.ObterDadosPropostaRennotia(empresa, revenda, proposta);
            // Only the first quote detail is linked. For example, a quote with details [A, B]
            // sends A's QuoteDetailId, and a quote with no details sends null, which the
            // serializer then leaves out.
            var status = new StatusPropostaDto
            {
                SituacaoPropostaIdString = dadosProposta?.SituacaoPropostaRennotia ?? string.Empty,
                Cr093NovaColuna = "",
                Cr093Proposta = new QuoteEntityReference { Id = quote.QuoteId },
                Cr093VeiculoProposta = !(quote.QuoteDetails?.Any() ?? false) ? null : new QuoteEntityReference { Id = quote.QuoteDetails[0].QuoteDetailId }
            };

            // StatusQuotePost returns the same object it was given, so propostaStatus is never
            // null here.
            var propostaStatus = StatusQuotePost(credenciais, status);
            veiPropostaModulo.AlterarStatusSituacaoProposta(empresa, revenda, proposta, propostaStatus.Cr093StatusPropostaId.ToString());

            if (propostasDuplicadas.Any())
            {
                foreach (var item in propostasDuplicadas)
                    veiPropostaModulo.AlterarStatusSituacaoProposta(empresa, revenda, item.Proposta, propostaStatus.Cr093StatusPropostaId.ToString());
            }

            return propostaStatus;
        }

        /// <summary>
        /// Looks up the client's open proposals for the same company and branch and contact, with
        /// the request's own proposal passed to the query, and gives each one the requested
        /// RENNOTIA situation.
        /// </summary>
        public void SalvarSituacaoPropostasDuplicadasRennotia(AlterarStatusPropostaRennotiaRequest request)
        {
            var propostasDuplicadas = veiPropostaModulo.BuscaPropostasSituacaoAbertaPorCliente(
                request.Empresa, 
                request.Revenda, 
                (long)request.Cliente, 
                request.Proposta, 
                request.Contato);

            if (propostasDuplicadas.Any())
            {
                foreach (var item in propostasDuplicadas)
                    veiPropostaModulo.SalvarSituacaoPropostaRennotia(request.Empresa, request.Revenda, item.Proposta, request.SituacaoPropostaRennotia);
            }
        }

        /// <summary>
        /// Takes an authorized request from the CRM service and marks its body format as JSON.
        /// </summary>
        private RestRequest ConfigurarRequiscao(int empresa, int revenda, Method metodoHttp)
        {
            var request = integracaoCrmService.ObterRestRequestAuthorized(empresa, revenda, metodoHttp);
            request.RequestFormat = DataFormat.Json;
            return request;
        }

        /// <summary>
        /// Posts the status body to the configured status URL and copies the status id from the
        /// response onto the same DTO.
        /// </summary>
        private StatusPropostaDto StatusQuotePost(EnviaPropostaRequest credenciais, StatusPropostaDto status)
        {
            if (status == null)
                return status;

            var request = ConfigurarRequiscao(credenciais.Empresa, credenciais.Revenda, Method.POST);
            // Null properties are left out of the body, so only the fields that were filled in
            // reach the CRM.
            request.AddJsonBody(Newtonsoft.Json.JsonConvert.SerializeObject(status, new Newtonsoft.Json.JsonSerializerSettings { NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore }));
            var client = new RestClient(credenciais.UrlEnvioProposta);
            // A timeout of -1 removes the time limit, so a CRM that never answers blocks this
            // call.
            client.Timeout = -1;
            IRestResponse response = client.Execute(request);

            var options = new JsonSerializerOptions() { DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull };
            // An empty or non-JSON response makes Deserialize throw. A response without a
            // StatusProposta object leaves the status id unchanged.
            var retorno = JsonSerializer.Deserialize<StatusPropostaRetorno>(response.Content, options)?.StatusProposta;
            if (retorno != null)
                status.StatusPropostaIdString = retorno.Cr093StatusPropostaId.ToString();

            return status;
        }
    }
}
