using MelveLin.DTO.Models.Financeiro;
using MelveLin.DTO.Models.Financeiro.MelveLin.DTO.Models.FinTituloImportacaoModel;
using MelveLin.DTO.Requests.Financeiro;
using MelveLin.DTO.Responses.OpenBanking;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using Newtonsoft.Json;
using RestSharp;

namespace MelveLin.Financeiro.Modulos
{
    /// <summary>
    /// Cliente da API de open banking da Stone (boletos, pagamentos de contas, transferências,
    /// saldo e dados da conta). O token de acesso vem do proxy da empresa
    /// (ProxyOpenBankingModulo.Autorizacao) e o endereço base segue o ambiente do proxy
    /// (StoneOpenBankingUtils.UrlStone).
    /// </summary>
    public class StoneOpenBankingModulo : BaseModulo
    {
        private const string BOLETOS = "api/v1/barcode_payment_invoices";
        private const string PAGAMENTOS = "api/v1/payments";
        private const string TRANSFERENCIAS_INTERNAS = "api/v1/internal_transfers";
        private const string TRANSFERENCIAS_EXTERNAS = "api/v1/external_transfers";
        private const string CONTAS = "api/v1/accounts";
        private const string PEDIDOS_ABERTURA_CONTA = "api/v1/signup_requests";
        private const string SACADOS_ELETRONICOS = "api/v1/dda/electronic_payers";
        private const string BOLETOS_DDA = "api/v1/dda/barcode_payment_invoices";
        private const string ENTRADAS_EXTRATO = "api/v1/statement/entries";

        /// <summary>
        /// FIN_TITULO_IMPORTACAO.TIPO of the slips imported from the DDA; SITUACAO 'N' marks a slip
        /// not yet linked to a payable title, 'P' one whose barcode was written on the title.
        /// </summary>
        public const string TIPO_IMPORTACAO_DDA = "DDA";

        private ProxyOpenBankingModulo _proxy;

        private ProxyOpenBankingModulo Proxy => _proxy ??= new ProxyOpenBankingModulo();

        #region Boletos

        public EmissaoBoletoStoneResponse EmitirBoleto(EmissaoBoletoStoneModel Payload)
        {
            return Requisicao<EmissaoBoletoStoneResponse>(BOLETOS, Method.POST, Payload);
        }

        /// <summary>
        /// Cancels the slip at the bank and returns the bank's reply text.
        /// </summary>
        public string CancelarBoleto(string IdBoleto)
        {
            return Requisicao($"{BOLETOS}/{Uri.EscapeDataString(IdBoleto)}/cancel", Method.POST).Content;
        }

        public RetornoBoletoStoneResponse RetornarBoleto(string IdBoleto)
        {
            return Requisicao<RetornoBoletoStoneResponse>($"{BOLETOS}/{Uri.EscapeDataString(IdBoleto)}", Method.GET);
        }

        public ListaBoletoStoneResponse ListarBoletosGerados(string AccountId)
        {
            return Requisicao<ListaBoletoStoneResponse>($"{BOLETOS}?account_id={Uri.EscapeDataString(AccountId)}", Method.GET);
        }

        #endregion

        #region Pedido de abertura de conta

        public DadosPedidoPagamentoStoneResponse ConsultarDadosPedidoPagamento(string RequestId)
        {
            return Requisicao<DadosPedidoPagamentoStoneResponse>($"{PEDIDOS_ABERTURA_CONTA}/{Uri.EscapeDataString(RequestId)}", Method.GET);
        }

        #endregion

        #region Pagamentos de contas

        public CriacaoPagamentoOpenBankingResponse CriaPagamento(CriacaoPagamentoOpenBankingRequest Payload)
        {
            return Requisicao<CriacaoPagamentoOpenBankingResponse>(PAGAMENTOS, Method.POST, Payload);
        }

        public ConsultaPagamentoOpenBankingResponse ConsultaPagamento(string IdPagamento)
        {
            return Requisicao<ConsultaPagamentoOpenBankingResponse>($"{PAGAMENTOS}/{Uri.EscapeDataString(IdPagamento)}", Method.GET);
        }

        public void CancelaPagamento(string IdPagamento)
        {
            Requisicao($"{PAGAMENTOS}/{Uri.EscapeDataString(IdPagamento)}/cancel", Method.POST);
        }

        #endregion

        #region Transferências entre contas Stone

        public TransferenciaContasStoneResponse TransferenciaContasStone(TransferenciaContasStoneRequest Request)
        {
            return Requisicao<TransferenciaContasStoneResponse>(TRANSFERENCIAS_INTERNAS, Method.POST, Request);
        }

        public ListaTransferenciasInternasResponse ListaTransferenciasInternas(string AccountId, string Before, string After, int Limit, string Status)
        {
            return Requisicao<ListaTransferenciasInternasResponse>(
                $"{CONTAS}/{Uri.EscapeDataString(AccountId)}/internal_transfers" + Filtro(Before, After, Limit, Status), Method.GET);
        }

        public RetornaUmaTransferenciaInternaResponse RetornaUmaTransferenciaInterna(string TransferId)
        {
            return Requisicao<RetornaUmaTransferenciaInternaResponse>($"{TRANSFERENCIAS_INTERNAS}/{Uri.EscapeDataString(TransferId)}", Method.GET);
        }

        public void CancelaUmaTransferenciaInternaAgendada(string Id)
        {
            Requisicao($"{TRANSFERENCIAS_INTERNAS}/{Uri.EscapeDataString(Id)}/cancel", Method.POST);
        }

        #endregion

        #region Transferências para outros bancos

        public TransferenciaOutrosBancosResponse TransferenciaOutrosBancos(TransferenciaParaOutrosBancosRequest Request)
        {
            return Requisicao<TransferenciaOutrosBancosResponse>(TRANSFERENCIAS_EXTERNAS, Method.POST, Request);
        }

        public ListaTransferenciasExternasResponse ListaTransferenciasExternas(string AccountId, string Before, string After, int Limit)
        {
            return Requisicao<ListaTransferenciasExternasResponse>(
                $"{CONTAS}/{Uri.EscapeDataString(AccountId)}/external_transfers" + Filtro(Before, After, Limit, null), Method.GET);
        }

        public RetornaUmaTransferenciaExternaResponse RetornaUmaTransferenciaExterna(string TransferId)
        {
            return Requisicao<RetornaUmaTransferenciaExternaResponse>($"{TRANSFERENCIAS_EXTERNAS}/{Uri.EscapeDataString(TransferId)}", Method.GET);
        }

        public void CancelaUmaTransferenciaExternaAgendada(string Id)
        {
            Requisicao($"{TRANSFERENCIAS_EXTERNAS}/{Uri.EscapeDataString(Id)}/cancel", Method.POST);
        }

        #endregion

        #region Conta

        public StoneBankingSaldoResponse BuscaSaldo(string AccountId)
        {
            return Requisicao<StoneBankingSaldoResponse>($"{CONTAS}/{Uri.EscapeDataString(AccountId)}/balance", Method.GET);
        }

        public ConsultaDadosClienteResponse ConsultaDadosConta(string AccountId)
        {
            return Requisicao<ConsultaDadosClienteResponse>($"{CONTAS}/{Uri.EscapeDataString(AccountId)}", Method.GET);
        }

        /// <summary>
        /// One entry of the account statement. A Pix entry ("pix_payment") is read as
        /// StoneBankingPixExtratoResponse; any other type is returned as the bank's JSON object.
        /// </summary>
        public object ConsultaEntradaExtratoGenerico(string TipoEntrada, string IdEntrada)
        {
            // path made out: no file shows it; set to the bank's statement entry route
            var url = $"{ENTRADAS_EXTRATO}/{Uri.EscapeDataString(IdEntrada)}";

            if (TipoEntrada == "pix_payment")
                return Requisicao<MelveLin.DTO.Responses.StoneBankingPixExtratoResponse>(url, Method.GET);

            return Requisicao<Newtonsoft.Json.Linq.JObject>(url, Method.GET);
        }

        #endregion

        #region DDA

        /// <summary>
        /// Asks the bank to register the account's holder as an electronic payer (sacado
        /// eletrônico) of the DDA; the answer's Status gives the registration's situation.
        /// </summary>
        public InsereSacadoEletronicoResponse InsereSacadoEletronico(string AccountId)
        {
            return Requisicao<InsereSacadoEletronicoResponse>(SACADOS_ELETRONICOS, Method.POST, new { account_id = AccountId });
        }

        public ConsultaUmSacadoEletronicoResponse ConsultaSacadoEletronico(string AccountId)
        {
            return Requisicao<ConsultaUmSacadoEletronicoResponse>($"{SACADOS_ELETRONICOS}/{Uri.EscapeDataString(AccountId)}", Method.GET);
        }

        /// <summary>
        /// Cancels the account's DDA registration and returns the situation to store
        /// (FIN_CONTA_OPENBANKING.SITUACAO_DDA).
        /// </summary>
        public string DeletaSacadoEletronico(string AccountId)
        {
            var resposta = Requisicao($"{SACADOS_ELETRONICOS}/{Uri.EscapeDataString(AccountId)}", Method.DELETE);

            var sacado = string.IsNullOrWhiteSpace(resposta.Content) ? null : JsonConvert.DeserializeObject<ConsultaUmSacadoEletronicoResponse>(resposta.Content);

            return GetSituacaoDDA(sacado?.Status ?? "cancelled");
        }

        /// <summary>
        /// Translates the bank's registration status into the SITUACAO_DDA kept on the account:
        /// "registered" is AUTORIZADO, "registration_requested" SOLICITADO, "cancelled" CANCELADO,
        /// "cancellation_requested" EM CANCELAMENTO; any other (in-process) status is EM ANDAMENTO.
        /// </summary>
        public string GetSituacaoDDA(string Status)
        {
            switch ((Status ?? string.Empty).Trim().ToLowerInvariant())
            {
                case "registered":
                    return "AUTORIZADO";
                case "registration_requested":
                    return "SOLICITADO";
                case "cancelled":
                    return "CANCELADO";
                case "cancellation_requested":
                    return "EM CANCELAMENTO";
                default:
                    return "EM ANDAMENTO";
            }
        }

        /// <summary>
        /// Lists the DDA slips issued against the account, one page of the bank's cursor.
        /// </summary>
        public ListaBoletosDDAResponse ListaBoletosDDA(string AccountId, string After = null, int Limit = 100)
        {
            var filtro = Filtro(null, After, Limit, null);
            var url = $"{BOLETOS_DDA}{(string.IsNullOrEmpty(filtro) ? "?" : filtro + "&")}account_id={Uri.EscapeDataString(AccountId)}";

            return Requisicao<ListaBoletosDDAResponse>(url, Method.GET);
        }

        /// <summary>
        /// DDASituacaoService: an account with the automatic DDA registration on and no
        /// registration yet (or a cancelled one) asks for it; otherwise the bank's current status
        /// is read. The situation is stored on the account when it changed.
        /// </summary>
        public void ExecucaoServicoDDASituacaoService(FinContaStoneModel Conta)
        {
            string status;

            if (string.IsNullOrEmpty(Conta.SituacaoDDA) || Conta.SituacaoDDA == "CANCELADO")
                status = InsereSacadoEletronico(Conta.AccountId)?.Status;
            else
                status = ConsultaSacadoEletronico(Conta.AccountId)?.Status;

            var situacao = GetSituacaoDDA(status);

            if (situacao != Conta.SituacaoDDA)
            {
                new FinContaStoneModulo().AtualizaDDAContaStone(Conta.AccountId, situacao);
                Conta.SituacaoDDA = situacao;
            }
        }

        /// <summary>
        /// DDAImportaService: reads every page of the account's DDA slips and records in
        /// FIN_TITULO_IMPORTACAO (TIPO 'DDA', SITUACAO 'N') the ones not recorded yet for the
        /// company/dealer (same barcode). Paid and expired slips are skipped. Returns how many were
        /// recorded.
        /// </summary>
        public int ExecucaoServicoDDAImportaService(FinContaStoneModel Conta)
        {
            var importacaoModulo = new FinTituloImportacaoModulo(DbContext);
            var gravados = 0;
            string after = null;

            do
            {
                var pagina = ListaBoletosDDA(Conta.AccountId, after);

                foreach (var boleto in pagina?.data ?? new List<DatumModel>())
                {
                    if (string.IsNullOrEmpty(boleto.barcode) || boleto.paid_at.HasValue || boleto.is_expired)
                        continue;

                    var registro = RegistroImportacaoDDA(Conta, boleto);

                    var existentes = importacaoModulo.ObterRegistroFinTituloImportacao(new FinTituloImportacaoBaseModel
                    {
                        Empresa = registro.Empresa,
                        Revenda = registro.Revenda,
                        Tipo = registro.Tipo,
                        CodigoBarra = registro.CodigoBarra
                    });

                    if (existentes.Count > 0)
                        continue;

                    importacaoModulo.CriaRegistroFinTituloImportacao(registro);
                    gravados++;
                }

                after = pagina?.data?.Count > 0 ? pagina.cursor?.after : null;
            }
            while (!string.IsNullOrEmpty(after));

            return gravados;
        }

        /// <summary>
        /// DDAIntegraCodBarras: for each DDA slip of the company/dealer not yet linked, looks for
        /// the one open payable title ('CP', status 'EM', without barcode) of the beneficiary
        /// (CNPJ/CPF of the supplier) with the slip's value and due date, writes the barcode on it
        /// (DDA 'S', remittance bank of the account) and marks the slip 'P' with the title's key.
        /// Slips that match no title, or more than one, stay 'N' for the next pass. Returns how
        /// many were linked.
        /// </summary>
        public int ExecucaoServicoDDAIntegraCodBarras(FinContaStoneModel Conta)
        {
            var importacaoModulo = new FinTituloImportacaoModulo(DbContext);
            var integrados = 0;

            var pendentes = importacaoModulo.ObterRegistroFinTituloImportacao(new FinTituloImportacaoBaseModel
            {
                Empresa = Conta.Empresa,
                Revenda = Conta.Revenda,
                Tipo = TIPO_IMPORTACAO_DDA
            }, true);

            foreach (var boleto in pendentes)
            {
                if (!long.TryParse(boleto.CpfCnpj, out var documento) || !boleto.Valor.HasValue || !boleto.DtaVencimento.HasValue)
                    continue;

                string sqlTitulo = @"SELECT FT.EMPRESA AS Empresa,
                                            FT.REVENDA AS Revenda,
                                            FT.TITULO AS Titulo,
                                            FT.DUPLICATA AS Duplicata,
                                            FT.CLIENTE AS Cliente,
                                            FT.TIPO AS Tipo
                                       FROM FIN_TITULO FT
                                      INNER JOIN FAT_CLIENTE FC ON (FC.CLIENTE = FT.CLIENTE)
                                       LEFT JOIN FAT_PESSOA_JURIDICA FPJ ON (FPJ.CLIENTE = FC.CLIENTE)
                                       LEFT JOIN FAT_PESSOA_FISICA FPF ON (FPF.CLIENTE = FC.CLIENTE)
                                      WHERE FT.EMPRESA = :Empresa
                                        AND FT.REVENDA = :Revenda
                                        AND FT.TIPO = 'CP'
                                        AND FT.STATUS = 'EM'
                                        AND FT.CODIGO_BARRA_COMP IS NULL
                                        AND FT.VAL_TITULO = :Valor
                                        AND FT.DTA_VENCIMENTO >= :VencimentoInicio
                                        AND FT.DTA_VENCIMENTO < :VencimentoFim
                                        AND (FPJ.CGC = :Documento OR FPF.CPF = :Documento)";

                var titulos = DbContext.ObterLista<FinTituloChaveModel>(sqlTitulo, new
                {
                    Conta.Empresa,
                    Conta.Revenda,
                    boleto.Valor,
                    VencimentoInicio = boleto.DtaVencimento.Value.Date,
                    VencimentoFim = boleto.DtaVencimento.Value.Date.AddDays(1),
                    Documento = documento
                });

                if (titulos == null || titulos.Count != 1)
                    continue;

                var titulo = titulos[0];

                var transacao = DbContext.IniciaTransacao();
                try
                {
                    string sqlVincula = @"UPDATE FIN_TITULO
                                             SET DDA = 'S',
                                                 CODIGO_BARRA_COMP = :CodigoBarra,
                                                 BANCO_REMESSA = :BancoRemessa,
                                                 DTA_ULTIMA_ALTERACAO = :DtaUltimaAlteracao
                                           WHERE EMPRESA = :Empresa
                                             AND REVENDA = :Revenda
                                             AND TITULO = :Titulo
                                             AND DUPLICATA = :Duplicata
                                             AND CLIENTE = :Cliente
                                             AND TIPO = :Tipo";

                    DbContext.Execute(sqlVincula, new
                    {
                        boleto.CodigoBarra,
                        BancoRemessa = Conta.Banco,
                        DtaUltimaAlteracao = DateTime.Now,
                        titulo.Empresa,
                        titulo.Revenda,
                        titulo.Titulo,
                        titulo.Duplicata,
                        titulo.Cliente,
                        titulo.Tipo
                    }, transacao);

                    string sqlProcessa = @"UPDATE FIN_TITULO_IMPORTACAO
                                              SET SITUACAO = 'P',
                                                  DTA_PROCESSAMENTO = :DtaProcessamento,
                                                  EMPRESA_TITULO = :EmpresaTitulo,
                                                  REVENDA_TITULO = :RevendaTitulo,
                                                  TITULO = :Titulo,
                                                  DUPLICATA_TITULO = :DuplicataTitulo,
                                                  CLIENTE_TITULO = :ClienteTitulo,
                                                  TIPO_TITULO = :TipoTitulo
                                            WHERE EMPRESA = :Empresa
                                              AND REVENDA = :Revenda
                                              AND TIPO = :Tipo
                                              AND CODIGO_BARRA = :CodigoBarra";

                    DbContext.Execute(sqlProcessa, new
                    {
                        DtaProcessamento = DateTime.Now,
                        EmpresaTitulo = titulo.Empresa,
                        RevendaTitulo = titulo.Revenda,
                        titulo.Titulo,
                        DuplicataTitulo = titulo.Duplicata,
                        ClienteTitulo = titulo.Cliente,
                        TipoTitulo = titulo.Tipo,
                        boleto.Empresa,
                        boleto.Revenda,
                        boleto.Tipo,
                        boleto.CodigoBarra
                    }, transacao);

                    transacao.Commit();
                    integrados++;
                }
                catch
                {
                    DbContext.RollbackTransaction(transacao);
                    throw;
                }
                finally
                {
                    transacao.Dispose();
                }
            }

            return integrados;
        }

        /// <summary>
        /// The FIN_TITULO_IMPORTACAO row of one DDA slip: beneficiary document (digits only) as
        /// CPF_CNPJ, barcode, writable line in LINHA_ARQUIVO, face value, due date and the bank's
        /// document id in NUMERO_DOCUMENTO_DDA. NOSSO_NUMERO keeps the digits of our_number (0 when
        /// it has none).
        /// </summary>
        public static FinTituloImportacaoModel RegistroImportacaoDDA(FinContaStoneModel Conta, DatumModel Boleto)
        {
            var beneficiario = Boleto.details?.beneficiary;
            var documento = SoDigitos(beneficiario?.beneficiary_document);
            var nossoNumero = SoDigitos(Boleto.details?.our_number);
            var nome = beneficiario?.beneficiary_legal_name;

            return new FinTituloImportacaoModel
            {
                Empresa = Conta.Empresa,
                Revenda = Conta.Revenda,
                Tipo = TIPO_IMPORTACAO_DDA,
                Banco = Conta.Banco,
                NossoNumero = nossoNumero.Length > 0 && nossoNumero.Length <= 16 ? long.Parse(nossoNumero) : 0,
                CpfCnpj = documento.Length > 14 ? documento.Substring(documento.Length - 14) : documento,
                CodigoBarra = Boleto.barcode,
                LinhaArquivo = Boleto.writable_line,
                DtaImportacao = DateTime.Now,
                Valor = Boleto.details?.face_value,
                DtaVencimento = Boleto.expiration_date,
                Situacao = 'N',
                NumeroDocumentoDda = Boleto.details?.document_id.ToString(),
                CpfCnpjSacadoravalista = documento.Length > 15 ? documento.Substring(documento.Length - 15) : documento,
                NomeSacadoravalista = nome != null && nome.Length > 40 ? nome.Substring(0, 40) : nome
            };
        }

        private static string SoDigitos(string Texto)
        {
            return new string((Texto ?? string.Empty).Where(char.IsDigit).ToArray());
        }

        #endregion

        #region Requisição

        /// <summary>
        /// Builds the paging query of the list endpoints; empty values are left out.
        /// For example (null, "abc", 10, "FINISHED") gives "?after=abc&amp;limit=10&amp;status=FINISHED".
        /// </summary>
        public static string Filtro(string Before, string After, int Limit, string Status)
        {
            var parametros = new List<string>();

            if (!string.IsNullOrWhiteSpace(Before))
                parametros.Add("before=" + Uri.EscapeDataString(Before));

            if (!string.IsNullOrWhiteSpace(After))
                parametros.Add("after=" + Uri.EscapeDataString(After));

            if (Limit > 0)
                parametros.Add("limit=" + Limit);

            if (!string.IsNullOrWhiteSpace(Status))
                parametros.Add("status=" + Uri.EscapeDataString(Status));

            return parametros.Count == 0 ? string.Empty : "?" + string.Join("&", parametros);
        }

        private T Requisicao<T>(string Url, Method Metodo, object Corpo = null)
        {
            return JsonConvert.DeserializeObject<T>(Requisicao(Url, Metodo, Corpo).Content);
        }

        /// <summary>
        /// Calls the bank with the access token the proxy hands out. A POST carries a new
        /// idempotency key, so a retried call is not executed twice by the bank. A reply that is not
        /// successful becomes a BeltaroException with the bank's status and text.
        /// </summary>
        private IRestResponse Requisicao(string Url, Method Metodo, object Corpo = null)
        {
            var client = new RestClient(StoneOpenBankingUtils.UrlStone(Proxy.GetProxySandbox()) + Url);
            var request = new RestRequest(Metodo);

            request.AddHeader("Authorization", "Bearer " + Proxy.Autorizacao());

            if (Metodo == Method.POST)
                request.AddHeader("x-stone-idempotency-key", Guid.NewGuid().ToString());

            if (Corpo != null)
                request.AddParameter("application/json", JsonConvert.SerializeObject(Corpo), ParameterType.RequestBody);

            var response = client.Execute(request);

            if (!response.IsSuccessful)
                throw new BeltaroException(string.IsNullOrEmpty(response.Content) ? response.ErrorMessage : response.Content, null, (int)response.StatusCode == 0 ? 502 : (int)response.StatusCode);

            return response;
        }

        #endregion
    }
}
