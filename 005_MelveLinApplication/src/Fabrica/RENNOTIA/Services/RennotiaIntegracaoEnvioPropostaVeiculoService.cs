/*
 * Pushes the vehicle lines of RENNOTIA proposals to the CRM, one HTTP call per line, and records
 * the CRM ids that come back. The public entry points differ only in where the URL comes from: the
 * request's own UrlPropostaVeiculo, or the parameter module. Both pass through the private
 * IntegrarPropostaVeiculo, which checks the URL, sends the lines through EnviarPropostaVeiculo and
 * QuoteDetailPost, and writes the updated lines to a CSV file in the output directory.
 */
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.RENNOTIA.Modulo;
using MelveLin.Infra.Modulos;
using RestSharp;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using MelveLin.Application.Geral;
using MelveLin.Veiculo.Modulo;
using QuoteDetailDto = MelveLin.DTO.Models.Fabrica.RENNOTIA.QuoteDetailDto;

namespace MelveLin.Application.Fabrica.RENNOTIA.Services
{
    public class RennotiaIntegracaoEnvioPropostaVeiculoService : BaseModulo
    {
        public const string NOME_ARQUIVO = "VeiculosPropostaImportados.csv";
        private readonly RENNOTIAParametroModulo parametroModulo;
        private readonly RennotiaPropostaModulo rennotiaPropostaModulo;
        private readonly RennotiaIntegracaoCrmService integracaoCrmService;
        private readonly RENNOTIAParametroModulo rennotiaParametroModulo;
        private readonly VeiVeiculoModulo veiVeiculoModulo;

        public RennotiaIntegracaoEnvioPropostaVeiculoService()
        {
            parametroModulo = new RENNOTIAParametroModulo(DbContext);
            integracaoCrmService = new RennotiaIntegracaoCrmService(DbContext);
            rennotiaPropostaModulo = new RennotiaPropostaModulo(DbContext);
            rennotiaParametroModulo = new RENNOTIAParametroModulo(DbContext);
            veiVeiculoModulo = new VeiVeiculoModulo(DbContext);
        }

        /// <summary>
        /// Throws when no lines are found, so a string is returned only when at least one line was
        /// sent.
        /// </summary>
        public string IntegrarPropostaVeiculo(RennotiaParametroAgendamentoPropostaVeiculoModel request)
        {
            var veiculos = IntegrarPropostaVeiculo(request, request.UrlPropostaVeiculo, out _);
            if (veiculos == null || veiculos.Count == 0)
                throw new BeltaroParametrosRequestInvalidos("Nenhum Veículo da Proposta encontrado.");
            return $"Encontrado {veiculos.Count} Veículo(s) da Proposta.";
        }

        /// <summary>
        /// Resolves the URL from the stored parameters and returns the sent lines together with the
        /// path of the CSV file.
        /// </summary>
        public List<QuoteDetailDto> IntegrarPropostaVeiculo(RennotiaParametroAgendamentoPropostaVeiculoModel request, out string fullPathArquivoGerado)
        {
            var urlPropostaVeiculo = rennotiaParametroModulo.ObterUrlPropostaVeiculo(request);
            return IntegrarPropostaVeiculo(request, urlPropostaVeiculo, out fullPathArquivoGerado);
        }

        /// <summary>
        /// The out path is set to null first, so it stays null if the URL check fails.
        /// </summary>
        private List<QuoteDetailDto> IntegrarPropostaVeiculo(RennotiaParametroAgendamentoPropostaVeiculoModel request, string urlIntegracao, out string fullPathArquivoGerado)
        {
            fullPathArquivoGerado = null;
            if (string.IsNullOrWhiteSpace(urlIntegracao))
                throw new BeltaroParametrosRequestInvalidos("URL para integração de Veículos da Proposta não definida. Acesse Fábrica RENNOTIA => Parâmetros.");

            var veiculos = EnviarPropostaVeiculo(urlIntegracao, request);
            var dirSaida = parametroModulo.ObterDiretorioSaida(request.Empresa, request.Revenda);
            // The CSV is written after the sending loop, so each row holds the raw response in
            // Status and any id the CRM assigned.
            fullPathArquivoGerado = ExportarArquivoCsvService.SalvarComoCsv(veiculos, dirSaida, NOME_ARQUIVO);
            return veiculos;
        }

        /// <summary>
        /// Reads the detail lines for the proposal within the DataI to DataF range and sends them
        /// one at a time. The returned list is the same list whose items were changed in place by
        /// QuoteDetailPost.
        /// </summary>
        private List<QuoteDetailDto> EnviarPropostaVeiculo(string url, RennotiaParametroAgendamentoPropostaVeiculoModel request)
        {
            var credenciais = new EnviaPropostaRequest { Empresa = request.Empresa, Revenda = request.Revenda, UrlEnvioProposta = url };
            var detailsList = rennotiaPropostaModulo.ObterDetailQuote(request.Empresa, request.Revenda, request.Proposta, request.DataI, request.DataF);
            foreach (var detail in detailsList)
            {
                var response = QuoteDetailPost(credenciais, detail);
                // A line updates the vehicle's send status once it has a QuoteDetailId after the
                // call. That includes a line that already had an id before it was sent.
                if (response.QuoteDetailId.HasValue)
                    veiVeiculoModulo.AlterarStatusVeiculoEnvioRennotia(response);
            }

            return detailsList;
        }

        private RestRequest ConfigurarRequiscao(int empresa, int revenda, Method metodoHttp)
        {
            var request = integracaoCrmService.ObterRestRequestAuthorized(empresa, revenda, metodoHttp);
            request.RequestFormat = DataFormat.Json;
            return request;
        }

        /// <summary>
        /// A line without a QuoteDetailId is created with POST and a line that has one is updated
        /// with PATCH. For example, id null leads to POST, and if the response carries an id of 7,
        /// a later run sends PATCH.
        /// </summary>
        private QuoteDetailDto QuoteDetailPost(EnviaPropostaRequest credenciais, QuoteDetailDto detail)
        {
            if (detail == null)
                return detail;

            var metodo = !detail.QuoteDetailId.HasValue ? Method.POST : Method.PATCH;
            var request = ConfigurarRequiscao(credenciais.Empresa, credenciais.Revenda, metodo);
            request.AddJsonBody(Newtonsoft.Json.JsonConvert.SerializeObject(detail, new Newtonsoft.Json.JsonSerializerSettings { NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore }));
            var client = new RestClient(credenciais.UrlEnvioProposta);
            // -1 removes the time limit, so a CRM that never answers blocks the loop.
            client.Timeout = -1;
            IRestResponse response = client.Execute(request);

            // The raw response body is kept on the line whatever the HTTP status, and the CSV
            // export carries it.
            detail.Status = response.Content;

            var options = new JsonSerializerOptions() { DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull };
            // An empty or non-JSON body makes Deserialize throw. A body without a Veiculo object
            // leaves the id unchanged.
            var retorno = JsonSerializer.Deserialize<PropostaVeiculoRetorno>(response.Content, options)?.Veiculo;
            if (retorno != null)
                detail.QuoteDetailId = retorno.QuoteDetailId;

            return detail;
        }
    }
}
