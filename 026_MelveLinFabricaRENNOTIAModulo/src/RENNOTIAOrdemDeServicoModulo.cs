/*
 * Builds one JSON payload per service order and posts it to the integration API, reading the URL,
 * interval and optional token from RENNOTIA_PARAMETRO, with one column set for trucks (type 'T')
 * and one for vans (type 'V'). Parameters end up in the parametrosRENNOTIA property, either
 * through the EmpRev methods or loaded by TrasmitirOSMBB, and later steps read the interval, URL,
 * token and log process from it. TrasmitirOSMBB reads the dealer account once and selects the
 * order headers. For each order, MontaPassagem runs three detail queries and CalculaValorizacao
 * totals them, then EnviarPassagem posts and logs. A failed post is recorded and does not stop the
 * loop.
 */
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.DTO.Models.SisLog;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.SisLog.Modulo;
using Newtonsoft.Json;
using RestSharp;

namespace MelveLin.Fabrica.RENNOTIA.Modulo
{
    /// <summary>
    /// Integração das ordens de serviço com a RENNOTIA (OS MBB): lê os parâmetros da integração em
    /// RENNOTIA_PARAMETRO (caminhões: colunas *_INTEGRACAOOS; vans: colunas *_INTEGRACAO_OS_VANS),
    /// monta uma passagem por OS (concessionário, cliente, veículo, OS com reclamações, serviços,
    /// produtivos e peças) e a envia por POST, em JSON, à URL da API dos parâmetros.
    /// </summary>
    public class RENNOTIAOrdemDeServicoModulo : BaseModulo
    {
        /// <summary>
        /// Parâmetros da empresa / revenda em processamento; o serviço e o controller os atribuem
        /// (ou carregam) antes de TrasmitirOSMBB.
        /// </summary>
        public RennotiaParametrosOsModel parametrosRENNOTIA { get; set; }

        public RENNOTIAOrdemDeServicoModulo() { }

        public RENNOTIAOrdemDeServicoModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        /// <summary>
        /// Truck column set: the literal 'T' fills TipoIntegracao, and a missing interval becomes 1
        /// minute. No token column is read here, so truck posts carry no Authorization header.
        /// Callers append their own WHERE clause to this text.
        /// </summary>
        private const string SqlParametrosOs = @"SELECT P.URL_API_INTEGRACAOOS UrlApi,
                       COALESCE(P.INTERVALO_INTEGRACAOOS, 1) IntervaloApi,
                       P.UTILIZA_INTEGRACAOOS IntegracaoAtiva,
                       P.EMPRESA Empresa,
                       P.REVENDA Revenda,
                       P.USUARIOS_CORREIO_INTERNO UsuariosCorreioInterno,
                       'T' TipoIntegracao
                  FROM RENNOTIA_PARAMETRO P";

        /// <summary>
        /// Van column set, with the same aliases as the truck query so both map onto
        /// RennotiaParametrosOsModel. It adds the token and marks rows with 'V', which
        /// EnviarPassagem later uses to choose the log process.
        /// </summary>
        private const string SqlParametrosOsVans = @"SELECT P.URL_API_INTEGRACAO_OS_VANS UrlApi,
                       COALESCE(P.INTERVALO_INTEGRACAO_OS_VANS, 1) IntervaloApi,
                       P.UTILIZA_INTEGRACAO_OS_VANS IntegracaoAtiva,
                       P.EMPRESA Empresa,
                       P.REVENDA Revenda,
                       P.USUARIO_CORREIO_INTERNO_VANS UsuariosCorreioInterno,
                       P.TOKEN_API_INTEGRACAO_OS_VANS Token,
                       'V' TipoIntegracao
                  FROM RENNOTIA_PARAMETRO P";

        /// <summary>
        /// Parâmetros da integração de OS (caminhões) de todas as revendas
        /// </summary>
        public List<RennotiaParametrosOsModel> ObterParametrosOsRENNOTIA()
        {
            // Reads only rows flagged 'S' for every dealer; unlike the EmpRev methods, this does
            // not touch parametrosRENNOTIA.
            return DbContext.ObterLista<RennotiaParametrosOsModel>(SqlParametrosOs + " WHERE P.UTILIZA_INTEGRACAOOS = :Ativa", new { Ativa = "S" });
        }

        /// <summary>
        /// Parâmetros da integração de OS de vans de todas as revendas
        /// </summary>
        public List<RennotiaParametrosOsModel> ObterParametrosOsVansRENNOTIA()
        {
            // Same as the truck list but filtered on the van flag, and the rows carry the van
            // token.
            return DbContext.ObterLista<RennotiaParametrosOsModel>(SqlParametrosOsVans + " WHERE P.UTILIZA_INTEGRACAO_OS_VANS = :Ativa", new { Ativa = "S" });
        }

        /// <summary>
        /// Carrega em parametrosRENNOTIA os parâmetros (caminhões) da empresa / revenda do filtro
        /// </summary>
        public RennotiaParametrosOsModel ObterParametrosOsRENNOTIAEmpRev(RennotiaFiltrosOsModel filtros)
        {
            // Keeps the result in the property as well as returning it, so a following
            // TrasmitirOSMBB for the same empresa and revenda skips the lookup.
            parametrosRENNOTIA = ObterParametrosEmpRev(SqlParametrosOs, filtros);
            return parametrosRENNOTIA;
        }

        /// <summary>
        /// Carrega em parametrosRENNOTIA os parâmetros de vans da empresa / revenda do filtro
        /// </summary>
        public RennotiaParametrosOsModel ObterParametrosOsVansRENNOTIAEmpRev(RennotiaFiltrosOsModel filtros)
        {
            parametrosRENNOTIA = ObterParametrosEmpRev(SqlParametrosOsVans, filtros);
            return parametrosRENNOTIA;
        }

        /// <summary>
        /// Shared lookup for one dealer: it appends the empresa/revenda filter to the given query.
        /// It throws BeltaroParametrosRequestInvalidos both for a null filter and when no row
        /// matches, so callers never receive null.
        /// </summary>
        private RennotiaParametrosOsModel ObterParametrosEmpRev(string sql, RennotiaFiltrosOsModel filtros)
        {
            if (filtros == null)
            {
                throw new BeltaroParametrosRequestInvalidos("Informe a empresa e a revenda.");
            }

            var parametros = DbContext.Obter<RennotiaParametrosOsModel>(sql + " WHERE P.EMPRESA = :Empresa AND P.REVENDA = :Revenda", new { filtros.Empresa, filtros.Revenda });
            if (parametros == null)
            {
                throw new BeltaroParametrosRequestInvalidos($"Parâmetros da RENNOTIA não cadastrados para a empresa {filtros.Empresa} / revenda {filtros.Revenda}.");
            }
            return parametros;
        }

        /// <summary>
        /// Envia as OS da empresa / revenda do filtro à API da RENNOTIA, uma passagem por OS.
        /// Sem filtro de datas, de status ou de número, vão as OS alteradas desde o intervalo da
        /// integração (em minutos) antes de agora. Devolve o resultado de cada envio.
        /// </summary>
        public List<RennotiaMonitorLogOsModel> TrasmitirOSMBB(RennotiaFiltrosOsModel filtros)
        {
            if (filtros == null)
            {
                throw new BeltaroParametrosRequestInvalidos("Informe a empresa e a revenda.");
            }
            // Only empresa and revenda decide whether the cached parameters are reloaded. When
            // they are reloaded, a filter TipoIntegracao of 'V' picks the van query and any other
            // value picks the truck query.
            if (parametrosRENNOTIA == null || parametrosRENNOTIA.Empresa != filtros.Empresa || parametrosRENNOTIA.Revenda != filtros.Revenda)
            {
                parametrosRENNOTIA = filtros.TipoIntegracao == "V" ? ObterParametrosOsVansRENNOTIAEmpRev(filtros) : ObterParametrosOsRENNOTIAEmpRev(filtros);
            }
            // Checked before any order is read, so a missing URL fails the whole call instead of
            // every single post.
            if (string.IsNullOrWhiteSpace(parametrosRENNOTIA.UrlApi))
            {
                throw new BeltaroParametrosRequestInvalidos("URL da API de integração de OS da RENNOTIA não informada nos parâmetros.");
            }

            var retorno = new List<RennotiaMonitorLogOsModel>();
            // Read once per call and shared by every payload, since all orders of one call belong
            // to the same dealer.
            var concessionario = ObterConcessionario(filtros.Empresa, filtros.Revenda);

            foreach (var os in ObterOrdensServico(filtros))
            {
                var passagem = MontaPassagem(os, concessionario);
                retorno.Add(EnviarPassagem(passagem, os));
            }

            return retorno;
        }

        private RennotiaConcessionarioModel ObterConcessionario(int empresa, int revenda)
        {
            const string sql = @"SELECT P.CONTA_CONCESSAO Conta,
                                        GR.RAZAO_SOCIAL RazaoSocial
                                   FROM RENNOTIA_PARAMETRO P
                                   LEFT JOIN GER_REVENDA GR ON GR.EMPRESA = P.EMPRESA AND GR.REVENDA = P.REVENDA
                                  WHERE P.EMPRESA = :Empresa
                                    AND P.REVENDA = :Revenda";
            // A dealer without a parameter row yields an empty model instead of null, so payloads
            // are still built, just without dealer data.
            return DbContext.Obter<RennotiaConcessionarioModel>(sql, new { Empresa = empresa, Revenda = revenda }) ?? new RennotiaConcessionarioModel();
        }

        /// <summary>
        /// Cabeçalho das OS (com cliente e veículo) que passam pelo filtro
        /// </summary>
        private List<RennotiaGeralOsDadosModel> ObterOrdensServico(RennotiaFiltrosOsModel filtros)
        {
            // One header row per order with vehicle and customer. The contact join is INNER, so
            // orders without a CAC_CONTATO row are never sent, while attendance, vehicle record
            // and customer joins are optional.
            var sql = @"SELECT OOS.EMPRESA Empresa,
                               OOS.REVENDA Revenda,
                               OOS.CONTATO Contato,
                               OOS.NRO_OS NumeroOS,
                               OOS.SITUACAO_OS StatusOS,
                               OOS.DTA_EMISSAO Abertura,
                               COALESCE(OOS.DTA_PROMETIDA, OOS.DTA_EMISSAO) PrevisaoEntrega,
                               OOS.DTA_ENCERRAMENTO Encerramento,
                               OOS.DTA_HORA_ENCERRAMENTO Liberacao,
                               COALESCE(OOS.KILOMETRAGEM, 0) KmAtual,
                               ATD.CHASSI Chassi,
                               ATD.PLACA Placa,
                               OFS.MODELO Modelo,
                               FC.NOME NomeRazaoSocial,
                               FC.CGCCPF CpfOuCNPJ,
                               FC.E_MAIL_CASA EMail,
                               FC.MUNICIPIO_ENTREGA Municipio,
                               FC.UF_ENTREGA Uf
                          FROM OFI_ORDEM_SERVICO OOS
                         INNER JOIN CAC_CONTATO CC ON CC.EMPRESA = OOS.EMPRESA AND CC.REVENDA = OOS.REVENDA AND CC.CONTATO = OOS.CONTATO
                          LEFT JOIN OFI_ATENDIMENTO ATD ON ATD.EMPRESA = OOS.EMPRESA AND ATD.REVENDA = OOS.REVENDA AND ATD.CONTATO = OOS.CONTATO
                          LEFT JOIN OFI_FICHA_SEGUIMENTO OFS ON OFS.CHASSI = ATD.CHASSI
                          LEFT JOIN FAT_CLIENTE FC ON FC.CLIENTE = CC.CLIENTE
                         WHERE OOS.EMPRESA = :Empresa
                           AND OOS.REVENDA = :Revenda";

            // semFiltro is true only when none of the six filters is given. In that case the query
            // is limited to orders changed within the last IntervaloApi minutes.
            var semFiltro = string.IsNullOrWhiteSpace(filtros.NroOsFiltro) && string.IsNullOrWhiteSpace(filtros.StatusOSFiltro)
                            && !filtros.DataInicioAberturaFiltro.HasValue && !filtros.DataFimAberturaFiltro.HasValue
                            && !filtros.DataInicioEncerramentoOsFiltro.HasValue && !filtros.DataFimEncerramentoOsFiltro.HasValue;

            if (!string.IsNullOrWhiteSpace(filtros.NroOsFiltro)) sql += " AND OOS.NRO_OS = :NroOs";
            if (!string.IsNullOrWhiteSpace(filtros.StatusOSFiltro)) sql += " AND OOS.SITUACAO_OS = :StatusOS";
            if (filtros.DataInicioAberturaFiltro.HasValue) sql += " AND OOS.DTA_EMISSAO >= :InicioAbertura";
            // End dates are compared as strictly before midnight of the following day, so the
            // whole given day is included.
            if (filtros.DataFimAberturaFiltro.HasValue) sql += " AND OOS.DTA_EMISSAO < :FimAbertura";
            if (filtros.DataInicioEncerramentoOsFiltro.HasValue) sql += " AND OOS.DTA_ENCERRAMENTO >= :InicioEncerramento";
            if (filtros.DataFimEncerramentoOsFiltro.HasValue) sql += " AND OOS.DTA_ENCERRAMENTO < :FimEncerramento";
            if (semFiltro) sql += " AND OOS.DTA_ULTIMA_ALTERACAO >= :AlteradasDesde";
            // Ordering by order number fixes both the order of posts and the order of entries in
            // the returned list.
            sql += " ORDER BY OOS.NRO_OS";

            // The interval is at least one minute: a null parameter object or a zero or negative
            // interval becomes 1. Example: IntervaloApi 15 gives AlteradasDesde equal to now minus
            // 15 minutes.
            var intervalo = Math.Max(parametrosRENNOTIA?.IntervaloApi ?? 1, 1);

            // Parameters that the built SQL does not reference are passed anyway. Start dates are
            // cut to midnight. A null list from ObterLista becomes empty, so the caller's loop
            // sends nothing.
            return DbContext.ObterLista<RennotiaGeralOsDadosModel>(sql, new
            {
                filtros.Empresa,
                filtros.Revenda,
                NroOs = filtros.NroOsFiltro?.Trim(),
                StatusOS = filtros.StatusOSFiltro?.Trim(),
                InicioAbertura = filtros.DataInicioAberturaFiltro?.Date,
                // Fim inclusivo: o dia informado inteiro
                FimAbertura = filtros.DataFimAberturaFiltro?.Date.AddDays(1),
                InicioEncerramento = filtros.DataInicioEncerramentoOsFiltro?.Date,
                FimEncerramento = filtros.DataFimEncerramentoOsFiltro?.Date.AddDays(1),
                AlteradasDesde = DateTime.Now.AddMinutes(-intervalo)
            }) ?? new List<RennotiaGeralOsDadosModel>();
        }

        /// <summary>
        /// Assembles one payload. Complaints are matched by the order's contact, while services and
        /// parts are matched by the order number. The anonymous parameter object carries all four
        /// keys so each query can use its own subset.
        /// </summary>
        private RENNOTIAOrdemDeServicoModel MontaPassagem(RennotiaGeralOsDadosModel os, RennotiaConcessionarioModel concessionario)
        {
            var parametros = new { os.Empresa, os.Revenda, NroOs = os.NumeroOS, os.Contato };

            var reclamacoes = DbContext.ObterLista<RennotiaReclamacaoModel>(@"SELECT SOL.NRO_SOLICITACAO Sequencial,
                       COALESCE(SOL.DES_SOLICITACAO, '') DescricaoReclamacao
                  FROM OFI_SOLICITACAO SOL
                 WHERE SOL.EMPRESA = :Empresa
                   AND SOL.REVENDA = :Revenda
                   AND SOL.CONTATO = :Contato
                 ORDER BY SOL.NRO_SOLICITACAO", parametros) ?? new List<RennotiaReclamacaoModel>();

            var servicos = DbContext.ObterLista<ServicoOsLinha>(@"SELECT OSO.NRO_LANCAMENTO Sequencial,
                       OSO.NRO_SOLICITACAO NroSolicitacao,
                       OSO.TIPO_SERVICO TipoOS,
                       COALESCE(OSO.DESCRICAO, OMO.DES_RESUMIDA) DescricaoServico,
                       OS2.MAODEOBRA CodigoTprMontadora,
                       COALESCE(OSO.QUANTIDADE, 0) TempoPadraoReparo,
                       COALESCE(OSO.VAL_SERVICO, 0) ValorServico,
                       COALESCE(OSO.VAL_DESCONTO, 0) ValorDesconto,
                       MEC.NOME NomeMecanico
                  FROM OFI_SERVICO_OS OSO
                  LEFT JOIN OFI_SERVICO OS2 ON OS2.EMPRESA = OSO.EMPRESA AND OS2.SERVICO = OSO.SERVICO
                  LEFT JOIN OFI_MAODEOBRA OMO ON OMO.EMPRESA = OS2.EMPRESA AND OMO.MAODEOBRA = OS2.MAODEOBRA
                  LEFT JOIN OFI_MECANICO MEC ON MEC.EMPRESA = OSO.EMPRESA AND MEC.REVENDA = OSO.REVENDA AND MEC.MECANICO = OSO.MECANICO
                 WHERE OSO.EMPRESA = :Empresa
                   AND OSO.REVENDA = :Revenda
                   AND OSO.NRO_OS = :NroOs
                 ORDER BY OSO.NRO_LANCAMENTO", parametros) ?? new List<ServicoOsLinha>();

            // Quantidade is net of returned units, e.g. 5 issued and 2 returned gives 3. This net
            // value drives both the material lines and the parts totals.
            var pecas = DbContext.ObterLista<PecaOsLinha>(@"SELECT OPO.NRO_SOLICITACAO NroSolicitacao,
                       PIE.ITEM_ESTOQUE_PUB NumeroItem,
                       PIE.DES_ITEM_ESTOQUE Denominacao,
                       COALESCE(OPO.QUANTIDADE, 0) - COALESCE(OPO.QTD_DEVOLVIDA, 0) Quantidade,
                       COALESCE(OPO.VAL_UNITARIO, 0) ValorUnitario,
                       COALESCE(OPO.VAL_DESCONTO, 0) ValorDesconto
                  FROM OFI_PECA_OS OPO
                 INNER JOIN PEC_ITEM_ESTOQUE PIE ON PIE.EMPRESA = OPO.EMPRESA AND PIE.ITEM_ESTOQUE = OPO.ITEM_ESTOQUE
                 WHERE OPO.EMPRESA = :Empresa
                   AND OPO.REVENDA = :Revenda
                   AND OPO.NRO_OS = :NroOs", parametros) ?? new List<PecaOsLinha>();

            var valorizacao = CalculaValorizacao(servicos, pecas);

            // IdentificadorPassagem is the contact number as text. DataExtracaoDMS is the local
            // time of assembly, so every resend carries a new time.
            return new RENNOTIAOrdemDeServicoModel
            {
                DataExtracaoDMS = DateTime.Now,
                IdentificadorPassagem = os.Contato.ToString(),
                Concessionario = concessionario,
                Cliente = new RennotiaClienteModel
                {
                    NomeRazaoSocial = os.NomeRazaoSocial,
                    CpfOuCNPJ = os.CpfOuCNPJ,
                    Telefone = os.Telefone,
                    EMail = os.EMail,
                    Municipio = os.Municipio,
                    Uf = os.Uf
                },
                Veiculo = new RennotiaVeiculoModel { Chassi = os.Chassi, Placa = os.Placa, Modelo = os.Modelo, KmAtual = os.KmAtual },
                OrdemServico = new List<RennotiaOrdemServicoModel>
                {
                    new RennotiaOrdemServicoModel
                    {
                        // Each payload holds one order. A PrevisaoEntrega equal to
                        // DateTime.MinValue is sent as null. A service without a mechanic name
                        // gets an empty Produtivo list. MaterialUtilizado holds the parts with the
                        // service's NroSolicitacao, valued at unit price times net quantity with
                        // no discount. Quantidade is cast to int, which drops the fraction, so 2.5
                        // becomes 2.
                        Contato = os.Contato,
                        NumeroOS = os.NumeroOS,
                        StatusOS = os.StatusOS,
                        Reclamacao = reclamacoes,
                        Abertura = os.Abertura,
                        PrevisaoEntrega = os.PrevisaoEntrega == DateTime.MinValue ? (DateTime?)null : os.PrevisaoEntrega,
                        Encerramento = os.Encerramento,
                        Liberacao = os.Liberacao,
                        ServicoExecutado = servicos.Select(s => new RennotiaServicoExecutadoModel
                        {
                            Sequencial = s.Sequencial,
                            TipoOS = s.TipoOS,
                            DescricaoServico = s.DescricaoServico,
                            CodigoTprMontadora = s.CodigoTprMontadora,
                            TempoPadraoReparo = (double)s.TempoPadraoReparo,
                            ValorServico = (double)s.ValorServico,
                            VinculoReclamacaoSeq = s.NroSolicitacao,
                            Produtivo = string.IsNullOrWhiteSpace(s.NomeMecanico)
                                ? new List<RennotiaProdutivoModel>()
                                : new List<RennotiaProdutivoModel> { new RennotiaProdutivoModel { Nome = s.NomeMecanico } },
                            MaterialUtilizado = pecas.Where(p => p.NroSolicitacao == s.NroSolicitacao).Select(p => new RennotiaMaterialUtilizadoModel
                            {
                                NumeroItem = p.NumeroItem,
                                Denominacao = p.Denominacao,
                                Quantidade = (int)p.Quantidade,
                                Valor = (double)(p.ValorUnitario * p.Quantidade)
                            }).ToList()
                        }).ToList(),
                        Valorizacao = valorizacao
                    }
                }
            };
        }

        /// <summary>
        /// Totais de mão de obra e de peças da OS, antes e depois do desconto
        /// </summary>
        private static RennotiaValorizacaoModel CalculaValorizacao(List<ServicoOsLinha> servicos, List<PecaOsLinha> pecas)
        {
            // Sums stay decimal and become double only when stored. Example: services of 100 and
            // 50 with discounts 0 and 10, plus one part of 2 × 30 with discount 5, give labour
            // 150/10/140 and parts 60/5/55.
            var totalServicos = servicos.Sum(s => s.ValorServico);
            var descontoServicos = servicos.Sum(s => s.ValorDesconto);
            // Parts are valued at unit price times net quantity. Every part of the order counts
            // here, whether or not its NroSolicitacao matches a service.
            var totalPecas = pecas.Sum(p => p.ValorUnitario * p.Quantidade);
            var descontoPecas = pecas.Sum(p => p.ValorDesconto);

            return new RennotiaValorizacaoModel
            {
                MaoDeObra = new RennotiaMaoDeObraModel
                {
                    TotalAntesDoDesconto = (double)totalServicos,
                    Desconto = (double)descontoServicos,
                    TotalAposDesconto = (double)(totalServicos - descontoServicos)
                },
                PecaMaterial = new RennotiaPecaMaterialModel
                {
                    TotalAntesDoDesconto = (double)totalPecas,
                    Desconto = (double)descontoPecas,
                    TotalAposDesconto = (double)(totalPecas - descontoPecas)
                }
            };
        }

        /// <summary>
        /// Posts one payload and turns the response into a monitor entry. HTTP failures are not
        /// thrown here; they are recorded in the entry, and the caller's loop continues.
        /// </summary>
        private RennotiaMonitorLogOsModel EnviarPassagem(RENNOTIAOrdemDeServicoModel passagem, RennotiaGeralOsDadosModel os)
        {
            var json = JsonConvert.SerializeObject(passagem);

            // A new client is created per post, aimed at the URL in parametrosRENNOTIA, so that
            // property must be set before this runs.
            var client = new RestClient(parametrosRENNOTIA.UrlApi);
            var request = new RestRequest(Method.POST);
            request.AddHeader("Content-Type", "application/json");
            // Only the van query reads a token, so truck posts go out without Authorization.
            if (!string.IsNullOrWhiteSpace(parametrosRENNOTIA.Token))
            {
                request.AddHeader("Authorization", "Bearer " + parametrosRENNOTIA.Token);
            }
            // The same serialized text is the request body, the JsonBody of the monitor entry and
            // the body written to the system log.
            request.AddParameter("application/json", json, ParameterType.RequestBody);

            var response = client.Execute(request);

            // TipoIntegracao 'V' selects the van process and operation for the system log; any
            // other value logs under the truck process.
            var vans = parametrosRENNOTIA.TipoIntegracao == "V";
            // The description uses ErrorMessage when it is set and the HTTP status description
            // otherwise.
            var log = new RennotiaMonitorLogOsModel
            {
                Descricao = $"OS {os.NumeroOS}" + (response.IsSuccessful ? " enviada" : " não enviada: " + (response.ErrorMessage ?? response.StatusDescription)),
                JsonBody = json,
                Content = response.Content,
                StatusCode = (int)response.StatusCode,
                Empresa = os.Empresa,
                Revenda = os.Revenda
            };

            // Every post is written to the system log with URL, body and response, whether it
            // succeeded or not.
            SisLogSingleton.GravarLogRequisicao(new SisLogBaseModel
            {
                Empresa = os.Empresa,
                Revenda = os.Revenda,
                Processo = vans ? EnumListaProcessos.IntegracaoOSMBCVRennotia : EnumListaProcessos.IntegracaoOsRENNOTIA,
                Operacao = vans ? (int)EnumListaOperacoesEnviaOSMbcvRennotia.OS : (int)EnumListaOperacoesIntegracaoRENNOTIA.OS,
                Descricao = log.Descricao
            }, Method.POST, log.StatusCode, parametrosRENNOTIA.UrlApi, json, response.Content);

            return log;
        }

        /// <summary>
        /// Row of the services query. NroSolicitacao links a service to its complaint sequence
        /// (VinculoReclamacaoSeq) and to the parts of the same request.
        /// </summary>
        private class ServicoOsLinha
        {
            public int Sequencial { get; set; }
            public int NroSolicitacao { get; set; }
            public string TipoOS { get; set; }
            public string DescricaoServico { get; set; }
            public string CodigoTprMontadora { get; set; }
            public decimal TempoPadraoReparo { get; set; }
            public decimal ValorServico { get; set; }
            public decimal ValorDesconto { get; set; }
            public string NomeMecanico { get; set; }
        }

        /// <summary>
        /// Row of the parts query; Quantidade already has returned units subtracted.
        /// </summary>
        private class PecaOsLinha
        {
            public int NroSolicitacao { get; set; }
            public string NumeroItem { get; set; }
            public string Denominacao { get; set; }
            public decimal Quantidade { get; set; }
            public decimal ValorUnitario { get; set; }
            public decimal ValorDesconto { get; set; }
        }
    }
}
