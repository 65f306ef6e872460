/*
 * Sends vehicle sales proposals from the local database to the RENNOTIA CRM over REST, and can
 * fetch a proposal's PDF back from the same calls. The public entry points build a
 * RennotiaParametrosProposta and pass it to the private EnviarProposta. That method reads the
 * quotes and their detail lines, folds the customer's other open proposals into the first line,
 * and posts each quote through QuotePost. It then records the returned CRM id on the local
 * proposals and vehicles and writes every quote read to a CSV file. Proposal URLs come from the
 * RENNOTIA parameter module, and HTTP authorization comes from RennotiaIntegracaoCrmService.
 */
using MelveLin.Application.Geral;
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Veiculo.Modulo;
using System;
using MelveLin.Fabrica.RENNOTIA.Modulo;
using System.Collections.Generic;
using System.Linq;
using MelveLin.Infra.Interfaces;
using MelveLin.ExceptionManager;
using System.Text.Json;
using MelveLin.Infra.Modulos;
using System.Text.Json.Serialization;
using Newtonsoft.Json;
using RestSharp;

namespace MelveLin.Application.Fabrica.RENNOTIA.Services
{
    public class RennotiaIntegracaoEnvioPropostaService : BaseModulo
    {
        #region Constants
        /// <summary>
        /// Name of the CSV written by EnviarProposta after every run, in the output directory
        /// configured for the company and dealer.
        /// </summary>
        public const string NOME_ARQUIVO = "PropostasImportadas.csv";
        #endregion

        #region Fields
        /// <summary>
        /// Used only to find the CSV output directory, while rennotiaParametroModulo below supplies
        /// the proposal URL.
        /// </summary>
        private readonly RENNOTIAParametroModulo parametroModulo;
        private readonly RennotiaPropostaModulo rennotiaPropostaModulo;
        private readonly VeiPropostaModulo veiPropostaModulo;
        private readonly RennotiaIntegracaoEnvioPropostaSituacaoService rennotiaEnvioPropostaSituacaoService;
        private readonly RennotiaIntegracaoCrmService integracaoCrmService;
        private readonly RENNOTIAParametroModulo rennotiaParametroModulo;
        private readonly VeiVeiculoModulo veiVeiculoModulo;
        private readonly RennotiaCrmClassificacaoClientesModulo rennotiaCrmClassificacaoClientesModulo;
        #endregion

        #region Constructors
        /// <summary>
        /// Builds every module on the DbContext that BaseModulo provides.
        /// </summary>
        public RennotiaIntegracaoEnvioPropostaService()
        {
            parametroModulo = new(DbContext);
            rennotiaPropostaModulo = new(DbContext);
            veiPropostaModulo = new(DbContext);
            rennotiaEnvioPropostaSituacaoService = new();
            integracaoCrmService = new(DbContext);
            rennotiaParametroModulo = new(DbContext);
            veiVeiculoModulo = new(DbContext);
            rennotiaCrmClassificacaoClientesModulo = new RennotiaCrmClassificacaoClientesModulo();
        }

        /// <summary>
        /// Only the client-classification module is created here.
        /// </summary>
        public RennotiaIntegracaoEnvioPropostaService(IMelveLinDbContext _dbContext) : base(_dbContext) 
        {
            rennotiaCrmClassificacaoClientesModulo = new RennotiaCrmClassificacaoClientesModulo();
        }
        #endregion

        #region Methods
        /// <summary>
        /// Registers the client in the CRM, then sends the proposal twice. The first send carries
        /// no PDF flags. The second re-reads the quote with the request's PDF options set, and its
        /// first result's PdfFile is decoded from Base64 into the returned bytes.
        /// </summary>
        public byte[] ImprimirPropostaRennotia(ImprimirPropostaRennotiaRequest request)
        {
            RennotiaParametrosProposta parametro = new RennotiaParametrosProposta
            {
                Empresa = request.Empresa,
                Revenda = request.Revenda,
                Proposta = request.Proposta
            };

            //Envia o cliente para a integração Rennotia
            IntegraCadastroClienteRennotia(request.Empresa, request.Revenda, request.Cliente);

            var urlIntegracao = rennotiaParametroModulo.ObterUrlProposta(request.Empresa, request.Revenda);
            EnviarProposta(urlIntegracao, parametro, out var _);

            // The PDF flags are set only on this second pass, so the first send goes out with all
            // of them null.
            parametro = new RennotiaParametrosProposta
            {
                Empresa = request.Empresa,
                Revenda = request.Revenda,
                Proposta = request.Proposta,
                GerarPDFDetalhado = request.GerarPDFDetalhado,
                GerarPDFSimplificado = request.GerarPDFSimplificado,
                IncluirFichaTecnica = request.IncluirFichaTecnica,
                IncluirImagemSerie = request.IncluirImagemSerie,
                IncluirServicos = request.IncluirServicos
            };
            var quotes = EnviarProposta(urlIntegracao, parametro, out var _);
            // The send returns an empty list when no quote has detail lines or the CRM gave back
            // no QuoteId, so pdfAPI is then null and the 412 below is thrown.
            var pdfAPI = quotes?.FirstOrDefault()?.PdfFile?.Trim();

            if (string.IsNullOrEmpty(pdfAPI)) 
            {
                throw new BeltaroException("Erro ao imprimir relatório RENNOTIA", null, 412);
            }

            // Convert.FromBase64String throws FormatException if the CRM returns a PdfFile that is
            // not valid Base64.
            return Convert.FromBase64String(pdfAPI);
        }
        
        /// <summary>
        /// Uses the URL carried in the request itself instead of looking it up in the parameters.
        /// It reports how many quotes were accepted, or throws when none were.
        /// </summary>
        public string IntegrarProposta(RennotiaParametroAgendamentoPropostaModel request)
        {
            var quotes = IntegrarProposta(request, request.UrlProposta, out var _);

            if (quotes == null || quotes.Count == 0) 
            {
                throw new BeltaroParametrosRequestInvalidos("Nenhuma Proposta encontrada.");
            }

            return $"{quotes.Count} proposta(s) integrada(s) com sucesso!";
        }

        /// <summary>
        /// Variant that resolves the URL from the RENNOTIA parameters and also hands back the path
        /// of the generated CSV.
        /// </summary>
        public List<QuoteDto> IntegrarProposta(RennotiaParametroAgendamentoPropostaModel request, out string fullPathArquivoGerado)
        {
            var urlIntegracao = rennotiaParametroModulo.ObterUrlProposta(request.Empresa, request.Revenda);

            return IntegrarProposta(request, urlIntegracao, out fullPathArquivoGerado);
        }


        private List<QuoteDto> IntegrarProposta(RennotiaParametroAgendamentoPropostaModel request, string urlIntegracao, out string fullPathArquivoGerado)
        {
            // Set before validation so the out argument has a value even if the blank-URL check
            // throws.
            fullPathArquivoGerado = null;

            if (string.IsNullOrWhiteSpace(urlIntegracao))
            {
                throw new BeltaroParametrosRequestInvalidos("URL para integração de Proposta não definida. Acesse Fábrica RENNOTIA => Parâmetros.");
            }

            // Passes a proposal number and a date range through to ObterQuote. The PDF flags stay
            // null because this path only integrates and does not print.
            RennotiaParametrosProposta parametro = new RennotiaParametrosProposta
            {
                Empresa = request.Empresa,
                Revenda = request.Revenda,
                Proposta = request.Proposta,
                DataI = request.DataI,
                DataF = request.DataF,
            };

            return EnviarProposta(urlIntegracao, parametro, out fullPathArquivoGerado);
        }

        /// <summary>
        /// Counts quotes that have detail lines from ObterDetailQuote. Unlike EnviarProposta, it
        /// does not fall back to the direct-sale details, so a quote with only direct-sale lines is
        /// not counted here.
        /// </summary>
        public int ObterQuantidadePropostasNaoIntegradas(RennotiaParametroAgendamentoPropostaModel request)
        {
            var quotes = rennotiaPropostaModulo.ObterQuote(request.Empresa, request.Revenda, request.Proposta, request.DataI, request.DataF);
            var propostasComVeiculo = new List<QuoteDto>();

            foreach (var quote in quotes)
            {
                AdicionarPropostaSePossuirDetalhes(quote, request, propostasComVeiculo);
            }

            return propostasComVeiculo.Count;
        }

        /// <summary>
        /// Sends one proposal using the configured URL, and throws when the CRM accepted nothing.
        /// </summary>
        public string EnviarProposta(EnviarPropostaRennotiaRequest request)
        {
            RennotiaParametrosProposta parametro = new RennotiaParametrosProposta
            {
                Empresa = request.Empresa,
                Revenda = request.Revenda,
                Proposta = request.Proposta
            };

            var urlIntegracao = rennotiaParametroModulo.ObterUrlProposta(request.Empresa, request.Revenda);
            var propostasComVeiculo = EnviarProposta(urlIntegracao, parametro, out var _);

            if (propostasComVeiculo == null || propostasComVeiculo.Count == 0) 
            {
                throw new BeltaroParametrosRequestInvalidos("A proposta não foi enviada.");
            }

            return "Proposta enviada com succeso.";
        }
        
        private List<QuoteDto> EnviarProposta(string url, RennotiaParametrosProposta request, out string fullPathArquivoGerado)
        {
            // Carries company, dealer and target URL to QuotePost, which needs both the
            // authorization keys and the endpoint.
            EnviaPropostaRequest credenciais = new EnviaPropostaRequest
            {
                Empresa = request.Empresa,
                Revenda = request.Revenda,
                UrlEnvioProposta = url
            };

            var quotes = rennotiaPropostaModulo.ObterQuote(request.Empresa, request.Revenda, request.Proposta, request.DataI, request.DataF);
            var propostasComVeiculo = new List<QuoteDto>();

            // The output flags are copied onto each quote so they travel in the serialized body.
            // Null flags are left out of the JSON.
            foreach (var quote in quotes)
            {
                quote.GerarPDFDetalhado = request.GerarPDFDetalhado;
                quote.GerarPDFSimplificado = request.GerarPDFSimplificado;
                quote.IncluirFichaTecnica = request.IncluirFichaTecnica;
                quote.IncluirImagemSerie = request.IncluirImagemSerie;
                quote.IncluirServicos = request.IncluirServicos;

                // Other open proposals of the same client and contact. quote.Cliente.Value and
                // quote.Contato.Value throw InvalidOperationException when either is null.
                var propostasDuplicadas = veiPropostaModulo.BuscaPropostasSituacaoAbertaPorCliente(request.Empresa, request.Revenda, quote.Cliente.Value, quote.Proposta, quote.Contato.Value);

                var quoteDetails = rennotiaPropostaModulo.ObterDetailQuote(request.Empresa, request.Revenda, quote.Proposta, request.DataI, request.DataF);

                // Falls back to direct-sale detail lines only when the regular query returns none.
                if (!quoteDetails.Any())
                    quoteDetails.AddRange(rennotiaPropostaModulo.ObterDetailQuoteVendaDireta(request.Empresa, request.Revenda, quote.Proposta, request.DataI, request.DataF));

                quote.QuoteDetails = quoteDetails;
                
                // Quotes still without any detail line are not posted, but they remain in the CSV
                // export below.
                if (quote.QuoteDetails.Any())
                {
                    var quoteDetail = quote.QuoteDetails[0];

                    // Merges duplicates into the first line only. For example, Quantity 1 with two
                    // open duplicates valued 100000 and 120000 becomes Quantity 3, and its price
                    // rises by 220000.
                    quoteDetail.Quantity += propostasDuplicadas.Count;
                    quoteDetail.PricePerUnitDouble += propostasDuplicadas.Sum(x => x.ValorVeiculo);

                    // QuotePost mutates and returns the same quote object, so response.Proposta is
                    // still the local proposal number.
                    var response = QuotePost(credenciais, quote);
                    // A missing QuoteId or detail list means the CRM response was not understood.
                    // Nothing local is updated and the quote is not counted.
                    if(response.QuoteId != null && response.QuoteDetails != null)
                    {
                        // Duplicates get the same CRM quote id as the main proposal, because their
                        // quantity and value were merged into it.
                        AlterarIdRennotiaPropostasDuplicadasImpressao(request.Empresa, request.Revenda, propostasDuplicadas, response.QuoteId.ToString());
                        veiPropostaModulo.AlterarStatusPropostaEnvioRennotia(request.Empresa, request.Revenda, response.Proposta, response.QuoteId.ToString());
                        propostasComVeiculo.Add(response);

                        // EnviarSituacaoProposta sits inside this loop, so it runs once per
                        // returned detail line with identical arguments.
                        foreach (var itens in response.QuoteDetails)
                        {
                            veiVeiculoModulo.AlterarStatusVeiculoEnvioRennotia(itens);
                            rennotiaEnvioPropostaSituacaoService.EnviarSituacaoProposta(request.Empresa, request.Revenda, response.Proposta, propostasDuplicadas, response);
                        }
                    }
                }
            }

            var nomeArquivo = NOME_ARQUIVO;
            var diretorioArquivo = this.parametroModulo.ObterDiretorioSaida(request.Empresa, request.Revenda);

            // Exports every quote read, whether or not it was posted, and the path SalvarComoCsv
            // returns becomes the out value.
            fullPathArquivoGerado = ExportarArquivoCsvService.SalvarComoCsv(quotes, diretorioArquivo, nomeArquivo);           

            return propostasComVeiculo;
        }

        /// <summary>
        /// Takes the authorized request from the CRM service and marks its body format as JSON.
        /// </summary>
        private RestRequest ConfigurarRequiscao(int empresa, int revenda, Method metodoHttp)
        {
            var request = integracaoCrmService.ObterRestRequestAuthorized(empresa, revenda, metodoHttp);
            request.RequestFormat = DataFormat.Json;

            return request;
        }

        private QuoteDto QuotePost(EnviaPropostaRequest credenciais, QuoteDto quote)
        {
            if (quote == null)
            {
                return null;
            }

            // A quote that already has a CRM id is updated with PATCH, and one without an id is
            // created with POST.
            var method = quote.QuoteId == null
                ? Method.POST
                : Method.PATCH;

            var request = ConfigurarRequiscao(credenciais.Empresa, credenciais.Revenda, method);
            // The quote is serialized by Newtonsoft with null members omitted, and that string is
            // handed to AddJsonBody as the body.
            request.AddJsonBody(JsonConvert.SerializeObject(quote,
                new JsonSerializerSettings()
                {
                    NullValueHandling = NullValueHandling.Ignore
                }));

            var client = new RestClient(credenciais.UrlEnvioProposta);

            // In RestSharp a Timeout of -1 means the call waits without a time limit.
            client.Timeout = -1;
            var response = client.Execute(request);
            // Keeps the raw response body on the quote whatever the HTTP status.
            quote.Status = response.Content;

            if (method == Method.POST)
            {
                // POST and PATCH replies have different shapes, so each gets its own parser.
                return RetornarDadosPropostaPost(response.Content, quote);
            }

            return RetornarDadosPropostaPatch(response.Content, quote);
        }

        /// <summary>
        /// Reads the create reply. The CRM id and PDF are copied onto the quote when a Proposta
        /// object is present; otherwise the quote is returned unchanged with a null QuoteId. An
        /// empty or non-JSON body makes Deserialize throw JsonException.
        /// </summary>
        private QuoteDto RetornarDadosPropostaPost(string responseContent, QuoteDto quote)
        {
            var jsonHomologacaoPost = System.Text.Json.JsonSerializer.Deserialize<PropostaRetornoPost>(responseContent, new JsonSerializerOptions
            {
                DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
            });

            if (jsonHomologacaoPost?.Proposta != null)
            {
                quote.QuoteId = jsonHomologacaoPost.Proposta.QuoteId;
                quote.PdfFile = jsonHomologacaoPost.Proposta.PdfFile;

                var quoteDetails = jsonHomologacaoPost.Proposta.RetornoQuoteDetails;
                // Local detail lines are replaced by the CRM's lines only when both lists are
                // non-empty, so an empty reply never wipes the lines.
                if (quote.QuoteDetails != null && quote.QuoteDetails.Any() && quoteDetails != null && quoteDetails.Any())
                {
                    quote.QuoteDetails = quoteDetails;
                }
            }

            return quote;
        }

        /// <summary>
        /// Same as the POST parser, except the id and details are nested under
        /// ResponseProposta.Quote while PdfFile sits directly on ResponseProposta.
        /// </summary>
        private QuoteDto RetornarDadosPropostaPatch(string responseContent, QuoteDto quote)
        {
            var jsonHomologacaoPost = System.Text.Json.JsonSerializer.Deserialize<PropostaRetornoPatch>(responseContent, new JsonSerializerOptions
            {
                DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
            });

            if (jsonHomologacaoPost?.ResponseProposta != null)
            {
                quote.QuoteId = jsonHomologacaoPost.ResponseProposta.Quote.QuoteId;
                quote.PdfFile = jsonHomologacaoPost.ResponseProposta.PdfFile;

                var quoteDetails = jsonHomologacaoPost.ResponseProposta.Quote.QuoteDetails;
                if (quote.QuoteDetails != null && quote.QuoteDetails.Any() && quoteDetails != null && quoteDetails.Any())
                {
                    quote.QuoteDetails = quoteDetails;
                }
            }

            return quote;
        }

        /// <summary>
        /// Stores the regular detail lines on the quote and collects it only when at least one
        /// exists.
        /// </summary>
        private void AdicionarPropostaSePossuirDetalhes(QuoteDto proposta, RennotiaParametroAgendamentoPropostaModel request, List<QuoteDto> propostasComVeiculo)
        {
            proposta.QuoteDetails = rennotiaPropostaModulo.ObterDetailQuote(request.Empresa, request.Revenda, proposta.Proposta, request.DataI, request.DataF);

            if (proposta.QuoteDetails.Any())
            {
                propostasComVeiculo.Add(proposta);
            }
        }

        /// <summary>
        /// Points each merged duplicate proposal to the CRM quote id of the proposal that absorbed
        /// it.
        /// </summary>
        private void AlterarIdRennotiaPropostasDuplicadasImpressao(int empresa, int revenda, List<PropostaDuplicada> propostasDuplicadas, string propostaRennotia)
        {
            if (propostasDuplicadas.Any())
            {
                foreach (var propostasDuplicada in propostasDuplicadas)
                {
                    veiPropostaModulo.AlterarStatusPropostaEnvioRennotia(empresa, revenda, propostasDuplicada.Proposta, propostaRennotia);
                }
            }
        }

        /// <summary>
        /// Reads the client-related URLs through a newly built parameter module rather than the
        /// shared fields. It sends the client record as an automatic send, with EnvioManual false,
        /// and discards the module's out result.
        /// </summary>
        public void IntegraCadastroClienteRennotia(int empresa, int revenda, long cliente)
        {
            var parametrosModulo = new RENNOTIAParametroModulo();

            var urlsClientes = parametrosModulo.ObterParametrosClientes(empresa, revenda);

            EnviaCadastroClienteRequest request = new EnviaCadastroClienteRequest
            {
                Empresa = empresa,
                Revenda = revenda,
                Cliente = cliente,
                EnvioManual = false,
                UrlCadastroCliente = urlsClientes.UrlCadastroCliente,
                UrlContatosClientes = urlsClientes.UrlContatosClientes,
                UrlCadastroDadosReceita = urlsClientes.UrlCadastroDadosReceita,
                UrlCnaeSecundario = urlsClientes.UrlCnaeSecundario,
                UrlQuadroSocietario = urlsClientes.UrlQuadroSocietario,
                UrlCadastroGrupoEmpresarial = urlsClientes.UrlCadastroGrupoEmpresarial,
            };

            rennotiaCrmClassificacaoClientesModulo.EnviarCadastroClienteRennotia(request, out _);
        }
        #endregion

        #region Nested Types
        /// <summary>
        /// Filter and output options for one send. The nullable members stay null when a caller
        /// does not set them: the date range when sending a single proposal, and the PDF flags
        /// outside printing.
        /// </summary>
        private sealed class RennotiaParametrosProposta
        {
            public int Empresa { get; set; }
            public int Revenda { get; set; }
            public long? Proposta { get; set; }
            public long? Cliente { get; set; }
            public DateTime? DataI { get; set; }
            public DateTime? DataF { get; set; }
            public bool? GerarPDFDetalhado { get; set; }
            public bool? IncluirFichaTecnica { get; set; }
            public bool? IncluirImagemSerie { get; set; }
            public bool? IncluirServicos { get; set; }
            public bool? GerarPDFSimplificado { get; set; }
        }
        #endregion
    }

}
