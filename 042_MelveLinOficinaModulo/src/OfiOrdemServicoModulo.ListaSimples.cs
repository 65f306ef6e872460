/*
 * Reads service orders for the OfiOrdemServicoModulo module: a filtered, paged summary list and a
 * single full order with its requests. The list method turns each filled filter field into an
 * optional SQL condition and adds a per-order total from part and service lines. It hands the
 * query, named parameters and sort columns to SQLPaginacao, which runs it and builds the page. The
 * single-order method reads the OFI_ORDEM_SERVICO row through DbContext. It then loads the
 * contact's requests and, for each one, the parts and services held by the class's ofiPecaOSModulo
 * and ofiServicoOSModulo fields. The caller's transaction, if given, goes to every read in
 * ObterOrdemServico.
 */
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Model;
using System;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Oficina.Modulo
{
    public partial class OfiOrdemServicoModulo : MelveLin.Infra.Modulos.BaseModulo, IOfiOrdemServicoModulo
    {
        /// <summary>
        /// Returns one page of order summaries that match pFiltro. Empresa and Revenda are always
        /// bound and compared, so rows from other companies or resellers are never returned. Every
        /// other filter field is optional, and only the fields that are set add a condition.
        /// numeroPagina and registrosPorPagina are passed unchanged to the paginator, which decides
        /// what 0 means. The transaction parameter is not used here.
        /// </summary>
        public SQLPaginacaoResultado<OfiOrdemServicoSimplesModel> ObterListaOfiOrdemServicoSimples(OfiOrdemServicoSimplesFiltroModel pFiltro, int numeroPagina = 0, int registrosPorPagina = 0, IDbTransaction transaction = null)
        {
            // The match is a substring match on the upper-cased client name. The value bound to
            // :NomeCliente below is wrapped in % on both sides but keeps the caller's casing.
            string filtroNomeCliente = string.IsNullOrEmpty(pFiltro.NomeCliente) ? string.Empty : " and UPPER(FC.NOME) like :NomeCliente";
            // A null NroOs and a zero NroOs both skip this filter, so order number 0 can't be
            // searched for directly.
            string filtroNroOs = pFiltro.NroOs.GetValueOrDefault(0) == 0 ? string.Empty : " and OOS.NRO_OS = :NroOs";
            // This is a prefix match. The bound value gets only a trailing %, so a chassi filter
            // of "XYZ" becomes "XYZ%" and matches every chassi that starts with XYZ.
            string filtroChassi = string.IsNullOrEmpty(pFiltro.Chassi) ? string.Empty : " and OA.CHASSI like :Chassi";
            // This is an exact match. The bound value has its hyphens removed, so "AB-12" is
            // compared as "AB12"; stored plates must be kept without hyphens to match.
            string filtroPlaca = string.IsNullOrEmpty(pFiltro.Placa) ? string.Empty : " and OA.PLACA = :Placa";
            // This is a three-way status filter. Aberta = true gives "in (0, 1)", false gives "in
            // (9)", and null adds nothing. The codes are written straight into the SQL text rather
            // than bound as parameters.
            string filtroStatusOs = !pFiltro.Aberta.HasValue ? string.Empty : " and OOS.SITUACAO_OS in (" + (pFiltro.Aberta.Value ? "0, 1" : "9") + ")";

            // The date conditions start empty and stay empty when neither date bound is given. The
            // check further down relies on that empty value to know that no date filter was asked
            // for.
            string filtroDataAbertura = string.Empty;
            // This starts empty here but is always overwritten with the total subquery below,
            // before it is used.
            string filtroValorTotalPagamentoOs = string.Empty;
            // There are four date cases: both bounds, only the start, only the end, or neither.
            // The dates go into the SQL as literals formatted by CNPUtils.DataHoraPSql for the
            // current database type, not as bound parameters.
            if (pFiltro.DataAberturaInicio.HasValue)
            {
                // With both bounds set, the order of the two dates is checked before any SQL is
                // built.
                if (pFiltro.DataAberturaFinal.HasValue)
                {
                    // A start date later than the end date throws BeltaroException with code 412,
                    // so no query runs. Equal dates pass and give a one-instant BETWEEN range.
                    if (DateTime.Compare(pFiltro.DataAberturaInicio.Value, pFiltro.DataAberturaFinal.Value) > 0)
                        throw new BeltaroException(string.Format("Data {0} maior que {1}.", "de início", "data final"), null, 412);
                    // SQL BETWEEN includes both ends, so orders issued exactly at the start or end
                    // instant are returned. The line break inside the verbatim string only affects
                    // the layout of the SQL text.
                    filtroDataAbertura = @" and OOS.DTA_EMISSAO between " + CNPUtils.DataHoraPSql(pFiltro.DataAberturaInicio, DbContext.IsOracle()) + @"
                                            and " + CNPUtils.DataHoraPSql(pFiltro.DataAberturaFinal, DbContext.IsOracle());
                }
                else
                {
                    // With only a start date, the range is open at the top: every order issued on
                    // or after it, up to now.
                    filtroDataAbertura = " and OOS.DTA_EMISSAO >= " + CNPUtils.DataHoraPSql(pFiltro.DataAberturaInicio, DbContext.IsOracle());
                }
            }
            else if (pFiltro.DataAberturaFinal.HasValue)
                filtroDataAbertura = " and OOS.DTA_EMISSAO <= " + CNPUtils.DataHoraPSql(pFiltro.DataAberturaFinal, DbContext.IsOracle());

            // This runs when the caller supplied no optional filter at all: no name, number,
            // chassi, plate, status or dates. Empresa and Revenda don't count, so a filter holding
            // only those two still reaches the default below.
            if (filtroNomeCliente == string.Empty && filtroNroOs == string.Empty && filtroChassi == string.Empty && filtroPlaca == string.Empty &&
                filtroStatusOs == string.Empty && filtroDataAbertura == string.Empty)
            {
                // The default date floor limits an unfiltered search to orders issued on or after
                // DateTimeExtensions.PrimeiroDia of the current moment. Otherwise the query would
                // scan every order of the reseller. Any single filter, even a status-only one,
                // turns this floor off.
                filtroDataAbertura = " and OOS.DTA_EMISSAO >= " + CNPUtils.DataHoraPSql(DateTimeExtensions.PrimeiroDia(DateTime.Now), DbContext.IsOracle());
            }

            // This correlated subquery is the order total: the sum of the part lines plus the sum
            // of the service lines. Each line adds quantity × unit value, cast to Numeric(17,2),
            // minus its discount, where a null discount counts as 0. For example, a part line with
            // 2 × 10.50 and a discount of 1 gives 20.00. An order with no lines of either kind
            // gets 0 rather than null, because of the outer Coalesce.
            filtroValorTotalPagamentoOs = 
                @"    (Select Coalesce(Sum(Cast((OPO.QUANTIDADE * OPO.VAL_UNITARIO) as Numeric(17, 2)) - Coalesce(OPO.VAL_DESCONTO, 0)), 0)
                                    From OFI_PECA_OS OPO 
                                    Where OPO.EMPRESA = OOS.EMPRESA
                                        and OPO.REVENDA = OOS.REVENDA
                                        and OPO.NRO_OS = OOS.NRO_OS)

                                    +

                                    (Select Coalesce(Sum(Cast((OSO.QUANTIDADE * OSO.VAL_SERVICO) as Numeric(17, 2)) - Coalesce(OSO.VAL_DESCONTO, 0)), 0)
                                    From OFI_SERVICO_OS OSO 
                                    Where OSO.EMPRESA = OOS.EMPRESA
                                        and OSO.REVENDA = OOS.REVENDA
                                        and OSO.NRO_OS = OOS.NRO_OS)";

            // This is the shared FROM/WHERE part of the query. The inner joins mean an order
            // appears only if its atendimento, contato and client rows all exist. The joins to
            // vendedor and ficha de seguimento are left joins, so a missing consultant or ficha
            // leaves those columns null instead of dropping the row. Orders with SITUACAO_OS 7 are
            // always excluded. An empty optional filter leaves only a blank line.
            string filtro = $" From OFI_ORDEM_SERVICO OOS" +
                                    $"\n                                        inner join OFI_ATENDIMENTO OA on" +
                                    $"\n                                            (OOS.EMPRESA = OA.EMPRESA and OOS.REVENDA = OA.REVENDA and OOS.CONTATO = OA.CONTATO)" +
                                    $"\n                                        inner join CAC_CONTATO CC on" +
                                    $"\n                                            (OA.EMPRESA = CC.EMPRESA and OA.REVENDA = CC.REVENDA and OA.CONTATO = CC.CONTATO)" +
                                    $"\n                                        inner join FAT_CLIENTE FC on " +
                                    $"\n                                            (CC.CLIENTE = FC.CLIENTE)" +
                                    $"\n                                        left join FAT_VENDEDOR FV on" +
                                    $"\n                                            (OA.EMPRESA = FV.EMPRESA and OA.REVENDA = FV.REVENDA and OA.VENDEDOR = FV.VENDEDOR)" +
                                    $"\n                                        left join OFI_FICHA_SEGUIMENTO OFS on " +
                                    $"\n                                            (OA.CHASSI = OFS.CHASSI)" +
                                    $"\n                                    Where OOS.EMPRESA = :Empresa" +
                                    $"\n                                        and OOS.REVENDA = :Revenda" +
                                    $"\n                                        and OOS.SITUACAO_OS <> 7" +
                                    $"\n                                        {filtroNomeCliente}" +
                                    $"\n                                        {filtroNroOs}" +
                                    $"\n                                        {filtroChassi}" +
                                    $"\n                                        {filtroPlaca}" +
                                    $"\n                                        {filtroStatusOs}" +
                                    $"\n                                        {filtroDataAbertura}"
                                    ;


            // The select list aliases each column to its property name on
            // OfiOrdemServicoSimplesModel so the paginator can map it. Chassi, Placa and Modelo
            // take the atendimento value and fall back to the ficha value when that one is null.
            // SITUACAO_OS, ANO_FABRICACAO and ANO_MODELO keep their raw column names. The total
            // subquery from above is put inline as the Total column.
            string sql = $" Select  OOS.EMPRESA Empresa,\n" +
                    $"                                            OOS.REVENDA Revenda,\n" +
                    $"                                            OOS.NRO_OS NroOs,\n" +
                    $"                                            CC.CONTATO Contato,\n" +
                    $"                                            OOS.DTA_EMISSAO DataAbertura,\n" +
                    $"                                            OOS.DTA_CONCLUSAO DataConclusao,\n" +
                    $"                                            OA.DTA_AGENDAMENTO DataAgendamento,\n" +
                    $"                                            OA.DTA_TERMINO DataTermino,\n" +
                    $"                                            OOS.SITUACAO_OS,\n" +
                    $"                                            FC.CLIENTE Cliente,\n" +
                    $"                                            FC.NOME NomeCliente,\n" +
                    $"                                            COALESCE(OA.CHASSI, OFS.CHASSI) Chassi,\n" +
                    $"                                            COALESCE(OA.PLACA, OFS.PLACA) Placa,\n" +
                    $"                                            OFS.ANO_FABRICACAO,\n" +
                    $"                                            OFS.ANO_MODELO,\n" +
                    $"                                            COALESCE(OA.MODELO, OFS.MODELO) Modelo,\n" +
                    $"                                            FV.VENDEDOR Consultor,\n" +
                    $"                                            FV.NOME NomeConsultor,\n" +
                    $"                                            OOS.KILOMETRAGEM Kilometragem,\n" +
                    $"                                            OOS.COR_PRISMA CorPrisma,\n" +
                    $"                                            ({filtroValorTotalPagamentoOs}) Total\n" +
                    $"                                    {filtro}";

            // This first instance is replaced by the paginator's result below.
            SQLPaginacaoResultado<OfiOrdemServicoSimplesModel> retorno = new SQLPaginacaoResultado<OfiOrdemServicoSimplesModel>();

            // The anonymous object in DadosAdicionais supplies the values for the named
            // :parameters. Every value is sent even when its condition was left out of the SQL,
            // which is why NomeCliente and Chassi are always wrapped in % even when they are
            // empty. The order is not part of the SQL text. It is given to the paginator as the
            // columns EMPRESA, REVENDA and NRO_OS, ascending, so pages keep a stable order.
            SQLPaginacaoRequest<object, object> request = new SQLPaginacaoRequest<object, object>()
            {
                DadosAdicionais = new
                {
                    Empresa = pFiltro.Empresa,
                    Revenda = pFiltro.Revenda,
                    NomeCliente = "%" + pFiltro.NomeCliente + "%",
                    Chassi = pFiltro.Chassi + "%",
                    Placa = string.IsNullOrEmpty(pFiltro.Placa) ? string.Empty : pFiltro.Placa.Replace("-", ""),
                    NroOs = pFiltro.NroOs
                },
                ItensPorPagina = registrosPorPagina,
                Pagina = numeroPagina,
                Ordenar = new SQLPaginacaoRequestOrdenar()
                {
                    Coluna = "OOS.EMPRESA, OOS.REVENDA, OOS.NRO_OS",
                    Ordem = " ASC "
                }
            };

            // SQLPaginacaoRequest and SQLPaginacao take the page number, page size and sort from
            // the request and run the built SQL with its parameters. They map each row to
            // OfiOrdemServicoSimplesModel and return the page result.
            retorno = new SQLPaginacao().SQLPaginationExecute<object, object, OfiOrdemServicoSimplesModel>(request, sql);

            return retorno;
        }

        /// <summary>
        /// Loads one order, found by company, reseller and order number, together with its requests
        /// and their part and service lines. If no row matches, it throws BeltaroException with
        /// code 412 instead of returning null. The optional transaction is passed to the main read
        /// and to each list read.
        /// </summary>
        public OfiOrdemServicoComSolicitacaoModel ObterOrdemServico(int pEmpresa, int pRevenda, int pNroOs, IDbTransaction transaction = null)
        {
            // Sets the class's ofiSolicitacaoModulo field to an instance bound to this module's
            // DbContext.
            ofiSolicitacaoModulo = new OfiSolicitacaoModulo(DbContext);

            // This query selects every order column, each aliased to its property on
            // OfiOrdemServicoComSolicitacaoModel. The three keys are int arguments written
            // straight into the text, so no parameter object is passed. The key is the full triple
            // EMPRESA, REVENDA, NRO_OS, so at most one row is expected.
            string sql = $" Select  EMPRESA Empresa,\n" +
                        $"                                            REVENDA Revenda,\n" +
                        $"                                            NRO_OS NroOS,\n" +
                        $"                                            CONTATO Contato,\n" +
                        $"                                            SITUACAO_OS SituacaoOS,\n" +
                        $"                                            SITUACAO_LANCAMENTO SituacaoLancamento,\n" +
                        $"                                            DTA_EMISSAO DtaEmissao,\n" +
                        $"                                            DTA_ENCERRAMENTO DtaEncerramento,\n" +
                        $"                                            DTA_CONCLUSAO DtaConclusao,\n" +
                        $"                                            DTA_PROMETIDA DtaPrometida,\n" +
                        $"                                            CATEGORIA_OS CategoriaOS,\n" +
                        $"                                            NRO_PRISMA NroPrisma,\n" +
                        $"                                            COR_PRISMA CorPrisma,\n" +
                        $"                                            NRO_VIRADA NroVirada,\n" +
                        $"                                            KILOMETRAGEM Kilometragem,\n" +
                        $"                                            VAL_FRANQUIA ValFranquia,\n" +
                        $"                                            DESCONTO_FRANQUIA DescontoFranquia,\n" +
                        $"                                            OBSERVACAO_PADRAO ObservacaoPadrao,\n" +
                        $"                                            FONTE_PAGADORA FontePagadora,\n" +
                        $"                                            TIPO_SERVICO_RALRETOR TipoServicoRalretor,\n" +
                        $"                                            SERVICO_EXTERNO ServicoExterno,\n" +
                        $"                                            SERVICO_INTERNO ServicoInterno,\n" +
                        $"                                            SERVICO_GARANTIA ServicoGarantia,\n" +
                        $"                                            SERVICO_REVISAO ServicoRevisao,\n" +
                        $"                                            DTA_FIM_EXTERNO DtaFimExterno,\n" +
                        $"                                            DTA_FIM_INTERNO DtaFimInterno,\n" +
                        $"                                            DTA_FIM_GARANTIA DtaFimGarantia,\n" +
                        $"                                            DTA_FIM_REVISAO DtaFimRevisao,\n" +
                        $"                                            DTA_FIM_FRANQUIA DtaFimFranquia,\n" +
                        $"                                            SITUACAO_FRANQUIA SituacaoFranquia,\n" +
                        $"                                            NIVEL_COMBUSTIVEL NivelCombustivel,\n" +
                        $"                                            BRIRAZO_PECA BrirazoPeca,\n" +
                        $"                                            PROXIMO_SERVICO ProximoServico,\n" +
                        $"                                            DEPARTAMENTO_DEBITO DepartamentoDebito,\n" +
                        $"                                            SIT_GARANTIA SitGarantia,\n" +
                        $"                                            OBSERVACAO Observacao,\n" +
                        $"                                            CUPOM_REVISAO_LORNEREN CupomRevisaoLorneren,\n" +
                        $"                                            DTA_NF_REVISAO_LORNEREN DtaNFRevisaoLorneren,\n" +
                        $"                                            CONTATO_NFREVISAO_LORNEREN ContatoNFRevisaoLorneren,\n" +
                        $"                                            MOTIVO_CANCELAMENTO MotivoCancelamento,\n" +
                        $"                                            NRO_NFENTSERV NroNFENTSERV,\n" +
                        $"                                            GEROU_NFDESCLIVR_GARANTIA GerouNFDESCLIVRGarantia,\n" +
                        $"                                            VAL_PREVISTO_SERVICO ValPrevistoServico,\n" +
                        $"                                            OS_JA_ENVIADA_GM OSJaEnviadaGM,\n" +
                        $"                                            RG_GARANTIA RGGarantia,\n" +
                        $"                                            TEM_CONTRATO TemContrato,\n" +
                        $"                                            TIPO_MANUTENCAO TipoManutencao,\n" +
                        $"                                            OS_RECEITA OSReceita,\n" +
                        $"                                            PRIORIDADE_VEICULO PrioridadeVeiculo,\n" +
                        $"                                            OBSERVACAO_OFICINA ObservacaoOficina,\n" +
                        $"                                            DTA_INICIO_TESTE DtaInicioTeste,\n" +
                        $"                                            DTA_FINAL_TESTE DtaFinalTeste,\n" +
                        $"                                            USU_RESPONSAVEL_TESTE UsuResponsavelTeste,\n" +
                        $"                                            CERTIF_USADOS_VW CertifUsadosVW,\n" +
                        $"                                            FONTE_PAGADORA_EXT FontePagadoraEXT,\n" +
                        $"                                            FONTE_PAGADORA_REV FontePagadoraREV,\n" +
                        $"                                            FONTE_PAGADORA_INT FontePagadoraINT,\n" +
                        $"                                            FONTE_PAGADORA_GAR FontePagadoraGAR,\n" +
                        $"                                            VALOR_VEICULO_NFVEIC ValorVeiculoNFVeic,\n" +
                        $"                                            TIPOOS_FORDCAM TipoOsFordCam,\n" +
                        $"                                            NUMEROBO_FORDCAM NumeroboFordcam,\n" +
                        $"                                            MOTIVOOS_FORDCAM MotivoosFordcam,\n" +
                        $"                                            EMITE_CUPOM_ECANCELA EmiteCupomEcancela,\n" +
                        $"                                            VEICULO_ENTREGUE VeiculoEntregue,\n" +
                        $"                                            DTA_ENTREGA_VEICULO DtaEntregaVeiculo,\n" +
                        $"                                            AREA_ATUACAO AreaAtuacao,\n" +
                        $"                                            RESPONSAVEL_VEICULO ResponsavelVeiculo,\n" +
                        $"                                            NUMERO_COTEC NumeroCotec,\n" +
                        $"                                            NUMERO_CTS NumeroCTS,\n" +
                        $"                                            KM_SAIDA KmSaida,\n" +
                        $"                                            RETIRADO_ENTREGUE RetiradoEntregue,\n" +
                        $"                                            MOTIVO_OS MotivoOS,\n" +
                        $"                                            REVENDA_DEBITO RevendaDebito,\n" +
                        $"                                            NFVEICULO_OSINT NFVeiculoOSINT,\n" +
                        $"                                            USUARIO_AUTORIZANTE_OS_E UsuarioAutorizanteOSE,\n" +
                        $"                                            USUARIO_AUTORIZANTE_OS_I UsuarioAutorizanteOSI,\n" +
                        $"                                            USUARIO_AUTORIZANTE_OS_G UsuarioAutorizanteOSG,\n" +
                        $"                                            USUARIO_AUTORIZANTE_OS_R UsuarioAutorizanteOSR,\n" +
                        $"                                            OS_RETRABALHO OSRetrabalho,\n" +
                        $"                                            OS_SERV_EXPRESSO OSServExpresso,\n" +
                        $"                                            DTA_ALTERACAO_DBM DtaAlteracaoDBM,\n" +
                        $"                                            ENVIADO_DBM EnviadoDBM,\n" +
                        $"                                            CONDICAOPAG_DIFERENTE CondicaoPagDiferente,\n" +
                        $"                                            VAL_FRANQUIA_PECAS ValFranquiaPecas,\n" +
                        $"                                            VAL_FRANQUIA_SERVICOS ValFranquiaServicos,\n" +
                        $"                                            DTA_ULTIMA_ALTERACAO DtaUltimaAlteracao,\n" +
                        $"                                            PECA_CAUSADORA PecaCausadora,\n" +
                        $"                                            CD_GRUPO_ISS_LORNEREN CDGrupoISSLorneren,\n" +
                        $"                                            CD_SUBGRUPO_ISS_LORNEREN CDSubgrupoISSLorneren,\n" +
                        $"                                            CD_SINTOMA_ISS_LORNEREN CDSintomaISSLorneren,\n" +
                        $"                                            USU_FECHAMENTO_EXT UsuFechamentoEXT,\n" +
                        $"                                            USU_FECHAMENTO_GAR UsuFechamentoGAR,\n" +
                        $"                                            USU_FECHAMENTO_REV UsuFechamentoREV,\n" +
                        $"                                            USU_FECHAMENTO_INT UsuFechamentoINT,\n" +
                        $"                                            USU_FECHAMENTO_FRANQUIA UsuFechamentoFranquia,\n" +
                        $"                                            DTA_FECHAMENTO_EXT DtaFechamentoEXT,\n" +
                        $"                                            DTA_FECHAMENTO_GAR DtaFechamentoGAR,\n" +
                        $"                                            DTA_FECHAMENTO_REV DtaFechamentoREV,\n" +
                        $"                                            DTA_FECHAMENTO_INT DtaFechamentoINT,\n" +
                        $"                                            DTA_FECHAMENTO_FRANQUIA DtaFechamentoFranquia,\n" +
                        $"                                            USU_CANCELAMENTO_OS UsuCancelamentoOS,\n" +
                        $"                                            DTA_CANCELAMENTO_OS DtaCancelamentoOS,\n" +
                        $"                                            WARRANTY_STATUS WarrantyStatus,\n" +
                        $"                                            INDICADOR_BREAKDOWN IndicadorBreakDown,\n" +
                        $"                                            CORTESIA_ILS CortesiaILS,\n" +
                        $"                                            CLAIM_NO_ILS ClaimNOILS,\n" +
                        $"                                            ATUALIZADO_SAGA_ILS AtualizadoSagaILS,\n" +
                        $"                                            GARANTIA_BALCAO_ILS GarantiaBalcaoILS,\n" +
                        $"                                            TRABALHO_FOI_FEITO TrabalhoFoiFeito,\n" +
                        $"                                            PRIMEIRO_TESTE_RODAGEM PrimeiroTesteRodagem,\n" +
                        $"                                            DTA_PRIMEIRO_TESTE DtaPrimeiroTeste,\n" +
                        $"                                            RESPONSAVEL_PRIMEIRO_TESTE ResponsavelPrimeiroTeste,\n" +
                        $"                                            SEGUNDO_TESTE_RODAGEM SegundoTesteRodagem,\n" +
                        $"                                            DTA_SEGUNDO_TESTE DtaSegundoTeste,\n" +
                        $"                                            RESPONSAVEL_SEGUNDO_TESTE ResponsavelSegundoTeste,\n" +
                        $"                                            VEICULO_LIMPO VeiculoLimpo,\n" +
                        $"                                            TECNICO_RESP TecnicoResp,\n" +
                        $"                                            DTA_TECNICO_RESP DtaTecnicoResp,\n" +
                        $"                                            WARRANTY_STATUS_REVISAO WarrantyStatusRevisao,\n" +
                        $"                                            ULTIMO_ENVIO_ILS UltimoEnvioILS,\n" +
                        $"                                            DTA_PREVISTA_INI_SERVICO DtaPrevistaIniServico,\n" +
                        $"                                            DTA_EFETIVA_INI_SERVICO DtaEfetivaIniServico,\n" +
                        $"                                            DTA_AUTORIZACAO_RENAULT DtaAutorizacaoRenault,\n" +
                        $"                                            CLIENTE_APROVA_ORCAMENTO ClienteAprovaOrcamento,\n" +
                        $"                                            MECANICO_COTECH MecanicoCotech,\n" +
                        $"                                            SERVICO_MOBILIDADE ServicoMobilidade,\n" +
                        $"                                            TRANSACAO_EXTERNA TransacaoExterna,\n" +
                        $"                                            TRANSACAO_REVISAO TransacaoRevisao,\n" +
                        $"                                            TRANSACAO_GARANTIA TransacaoGarantia,\n" +
                        $"                                            TRANSACAO_INTERNA TransacaoInterna,\n" +
                        $"                                            MOTIVO_RETRABALHO MotivoRetrabalho,\n" +
                        $"                                            AGUARDA_AUTORIZ_MONTADORA AguardaAutorizMontadora,\n" +
                        $"                                            AGUARDA_AUTORIZ_CLIENTE AguardaAutorizCliente,\n" +
                        $"                                            ENVIADO_SAGA_ILS EnviadoSagaILS,\n" +
                        $"                                            NUMERO_REVISAO_YAMAHA NumeroRevisaoYamaha,\n" +
                        $"                                            CONTRATO_MVP ContratoMVP,\n" +
                        $"                                            PER_RENTABILIDADE_PECAS PerRentabilidadePecas,\n" +
                        $"                                            CODIGO_SIEBEL CodigoSiebel,\n" +
                        $"                                            NRO_TICKET NroTicket,\n" +
                        $"                                            OS_ORIGEM OSOrigem,\n" +
                        $"                                            SERVICO_ORIGEM ServicoOrigem,\n" +
                        $"                                            SITUACAO_XENTRY SituacaoXentry,\n" +
                        $"                                            DTA_HORA_ENCERRAMENTO DtaHoraEncerramento,\n" +
                        $"                                            USU_REABERTURA_OS UsuaReabteruraOS,\n" +
                        $"                                            DTA_REABERTURA_OS DtaReaberturaOS,\n" +
                        $"                                            DEPARTAMENTO_FRANQUIA_PECAS DepartamentoFranquiaPecas,\n" +
                        $"                                            DEPARTAMENTO_FRANQUIA_OFICINA DepartamentoFranquiaOficina,\n" +
                        $"                                            CTRL_EMISSAO_TIPO CtrlEmissaoTipo,\n" +
                        $"                                            ID_PAYHUB_EXTERNO IDPayhubExterno,\n" +
                        $"                                            ID_PAYHUB_INTERNO IDPayhubInterno,\n" +
                        $"                                            ID_PAYHUB_GARANTIA IDPayhubGarantia,\n" +
                        $"                                            ID_PAYHUB_REVISAO IDPayhubRevisao,\n" +
                        $"                                            DTA_PROMETIDA_ORIGINAL DtaPrometidaOriginal,\n" +
                        $"                                            QTD_ALTERACAO_DTA_PROMETIDA QtdAlteracaoDtaPrometida,\n" +
                        $"                                            ORDEM_PRODUCAO OrdemProducao,\n" +
                        $"                                            NRO_CHECKIN NroCheckin,\n" +
                        $"                                            VEICULO_IMOBILIZADO VeiculoImobilizado,\n" +
                        $"                                            OS_RECAPAGEM_ALVODOR OsRecapagemAlvodor,\n" +
                        $"                                            SERVICO_PMS_SCANIA ServicoPmsScania,\n" +
                        $"                                            DTA_FIM_PMS_SCANIA DtaFimPmsScania,\n" +
                        $"                                            USUARIO_AUTORIZANTE_OS_PMS_SCA UsuarioAutorizanteOSPmsSca,\n" +
                        $"                                            USU_FECHAMENTO_PMS_SCANIA UsuFechamentoPmsScania,\n" +
                        $"                                            DTA_FECHAMENTO_PMS_SCANIA DtaFechamentoPmsScania\n" +
                        $"                                    From OFI_ORDEM_SERVICO OOS\n" +
                        $"                                    Where OOS.EMPRESA = {pEmpresa}\n" +
                        $"                                        and OOS.REVENDA = {pRevenda}\n" +
                        $"                                        and OOS.NRO_OS = {pNroOs}";

            // DbContext.Obter reads the single matching row into the model, inside the given
            // transaction when there is one. The null check below handles the case where it finds
            // no row.
            OfiOrdemServicoComSolicitacaoModel model = DbContext.Obter<OfiOrdemServicoComSolicitacaoModel>(sql, null, transaction);

            // Only a found order goes on to load its requests. A missing one goes to the exception
            // in the else branch.
            if (model != null)
            {
                // The request lookup below runs on this local instance, created with the
                // parameterless constructor, not on the field set at the start of the method.
                OfiSolicitacaoModulo modulo = new OfiSolicitacaoModulo();

                // Requests are tied to the order's contact, not to its order number. They are
                // looked up by the Empresa, Revenda and Contato read from the order row.
                var listOfiSolicitacao = modulo.ObterListaOfiSolicitacao(model.Empresa, model.Revenda, model.Contato, transaction);
                // Solicitacoes is created only when at least one request exists. With a null or
                // empty list, the property keeps whatever value the model had after the read.
                if (listOfiSolicitacao != null && listOfiSolicitacao.Count > 0)
                {
                    // A new list is built here, so any value the model had for Solicitacoes is
                    // replaced, not added to.
                    model.Solicitacoes = new List<OfiSolicitacaoOsComItemModel>();
                    // Each request result is converted and filled with its own lines. The requests
                    // are added in the order the lookup returned them.
                    foreach (OfiSolicitacaoResultModel itensSolicitacao in listOfiSolicitacao)
                    {
                        // ConverteObjeto turns each request result into the item model that can
                        // hold Pecas and Servicos. Those lists are filled by the next two calls.
                        OfiSolicitacaoOsComItemModel soli = itensSolicitacao.ConverteObjeto<OfiSolicitacaoOsComItemModel>();
                        // Part lines are found by the request's Empresa and Revenda together with
                        // the order's NroOS and the request's NroSolicitacao. This keeps lines
                        // from other orders of the same contact out.
                        soli.Pecas = ofiPecaOSModulo.ObterLista(soli.Empresa, soli.Revenda, model.NroOS, soli.NroSolicitacao, transaction);
                        // Service lines use the same four-part key as the parts above and the same
                        // transaction, so both lists come from one consistent read.
                        soli.Servicos = ofiServicoOSModulo.ObterLista(soli.Empresa, soli.Revenda, model.NroOS, soli.NroSolicitacao, transaction);
                        // The request is added only after both its part and service lists have
                        // been assigned.
                        model.Solicitacoes.Add(soli);
                    }
                }
                // The returned model holds the order row and, when any exist, its requests, each
                // with its own part and service lines.
                return model;
            }
            else
                throw new BeltaroException("Ordem de Serviço não encontrada.", null, 412);
        }
    }
}
