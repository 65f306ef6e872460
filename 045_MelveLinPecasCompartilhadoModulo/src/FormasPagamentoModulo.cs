/*
 * Refreshes an attendance's tax amounts and returns its payment conditions, and checks whether a
 * customer still has an open balance of advance titles (TIPO 'AD'). ObterFormaPagamento calls
 * AtendimentoBalcaoModulo in a fixed order: the retained-ICMS step, then zeroing for subtype 'D',
 * then the totals, then the IR step, and only then builds the conditions list.
 * ClientePossuiAdiantamentoAberto combines four SQL sums: issued advances, payments on them,
 * amounts used in vehicle payments, and amounts committed in workshop payment forms. It throws
 * when any balance remains. A FIN_PARAMETRO flag read by UsaAdiantamentoOutrasRevendas decides
 * whether each sum is limited to the current revenda or covers the whole empresa. The helper
 * modules are created in Inicializa on the context that the constructors hand over.
 */
using MelveLin.DTO.Models.Atendimentos;
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Pecas.Compartilhado;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Data.Common;
using MelveLin.DTO.Interfaces;
using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.Oficina.Modulo;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils;
using System.Linq;
using System.Threading.Tasks;
using MelveLin.Geral.Modulos;
using MelveLin.DTO.Models.Financeiro.Integracao.Deps;

namespace MelveLin.Pecas.Compartilhado.Modulos
{
    public partial class FormasPagamentoModulo : BaseModulo, IFormasPagamentoModulo
    {
        /// <summary>
        /// Helper modules created in Inicializa on the context passed to it, so they share that
        /// context with this module.
        /// </summary>
        private OfiOrdemServicoModulo ofiOrdemServicoModulo { get; set; }
        private OfiAtendimentoModulo ofiAtendimentoModulo { get; set; }
        private AtendimentoBalcaoModulo atendimentoBalcaoModulo { get; set; }
        /// <summary>
        /// Set only by the two constructors that take it. Inicializa never assigns it, so it stays
        /// null when the last constructor is used.
        /// </summary>
        private IProcessaFechamentoOsModulo processaFechamentoOsModulo { get; set; }
        private FuncoesGerais funcoesGerais { get; set; }

        /// <summary>
        /// Builds the helper modules on the given context. The constructors call it after the base
        /// constructor has run, and pass this.DbContext when no context was supplied.
        /// </summary>
        protected override void Inicializa(IMelveLinDbContext dbContext = null)
        {
            ofiOrdemServicoModulo = new OfiOrdemServicoModulo(dbContext);
            ofiAtendimentoModulo = new OfiAtendimentoModulo(dbContext);
            atendimentoBalcaoModulo = new AtendimentoBalcaoModulo(dbContext);
            funcoesGerais = new FuncoesGerais(dbContext);
        }

        /// <summary>
        /// Wraps the three keys in a credit-analysis request and returns the string the Deps
        /// integration module answers. That module is created without a context, unlike the helpers
        /// built in Inicializa.
        /// </summary>
        private async Task<string> ProcessaIntegracaoDepsAsync(int pEmpresa, int pRevenda, int pCliente)
        {
            GerIntegraDepsModulo gerIntegraDepsModulo = new GerIntegraDepsModulo();

            FinDepsConsultaAnaliseCreditoRequestModel parametros = new FinDepsConsultaAnaliseCreditoRequestModel()
            {
                Empresa = pEmpresa,
                Revenda = pRevenda,
                Cliente = pCliente
            };

            return await gerIntegraDepsModulo.ConsultarAnaliseCreditoDepsAsync(parametros);
        }

        /// <summary>
        /// Uses the base parameterless constructor, so Inicializa receives whichever DbContext the
        /// base class set up on its own.
        /// </summary>
        public FormasPagamentoModulo(IProcessaFechamentoOsModulo processaFechamentoOsModulo)
        {
            this.processaFechamentoOsModulo = processaFechamentoOsModulo;
            Inicializa(this.DbContext);
        }

        /// <summary>
        /// A null _dbContext falls back to this.DbContext, as set by the base constructor.
        /// </summary>
        public FormasPagamentoModulo(IMelveLinDbContext _dbContext, IProcessaFechamentoOsModulo processaFechamentoOsModulo) : base(_dbContext)
        {
            this.processaFechamentoOsModulo = processaFechamentoOsModulo;
            Inicializa(_dbContext ?? this.DbContext);
        }

        /// <summary>
        /// Same as the previous constructor, but leaves processaFechamentoOsModulo unset.
        /// </summary>
        public FormasPagamentoModulo(IMelveLinDbContext _dbContext = null) : base(_dbContext)
        {
            Inicializa(_dbContext ?? this.DbContext);
        }
        /// <summary>
        /// Refreshes the attendance given by Empresa, Revenda and Contato and then returns
        /// ListaCondicoesPagamento(model). Each tax step runs only after the earlier ones, so the
        /// order of the blocks below matters.
        /// </summary>
        public FormasPagamentoModel ObterFormaPagamento(DadosCondicoesPagamentoModel model, bool totaliza = false)
        {
            TipoTransacaoDetalhe tipoTransacaoDetalhe = AtendimentoBalcaoModulo.BuscaDadosTransacao(model.TipoTransacao);
            DadosClienteAtendimentoBalcao cliente = AtendimentoBalcaoModulo.BuscaDadosCliente(model.Empresa, model.Revenda, model.Contato, -1);
            // The model itself is the parameter object: its Empresa and Revenda properties bind
            // :Empresa and :Revenda.
            var parPecas = DbContext.Obter<PecParametroAuxiliarModel>("select CATEGORIA_PECAS_ST as CategoriaPecasST, PARA_BASE_ICMS_RETIDO as ParaBaseIcmsRetido from PEC_PARAMETRO where EMPRESA = :Empresa and REVENDA = :Revenda", model);
			// Because && binds tighter than ||, this reads (A && B) || rural producer. A is a
			// ParaBaseIcmsRetido other than 'N' (null counts as not 'N') or a
			// CalculaIcmRetidoVendaDe of "S". B is an InscricaoEstadual other than "ISENTO" on a
			// subtype other than 'D'. Example: ParaBaseIcmsRetido 'N', CalculaIcmRetidoVendaDe "N"
			// and ProdutorRural 'S' still recalculate, even on subtype 'D'.
			if (
                ((parPecas.ParaBaseIcmsRetido ?? ' ') != 'N' || cliente.CalculaIcmRetidoVendaDe == "S") &&
                    (cliente.InscricaoEstadual != "ISENTO" && tipoTransacaoDetalhe.SubTipoTransacao != 'D') || 
                    (cliente.ProdutorRural ?? ' ') == 'S' ||
                    (cliente.FisicaJuridica == 'F' && (cliente.ProdutorRural ?? ' ') == 'S')
             )
            {
                atendimentoBalcaoModulo.RecalculaICMSRetido(model.Empresa, model.Revenda, model.Contato, false, true, null, null, 'N');
            }
            // Runs after the recalculation above, so for subtype 'D' ZeraIcmsRetido is the last
            // ICMS step, even when a rural producer triggered the recalculation.
            if (tipoTransacaoDetalhe.SubTipoTransacao == 'D')
            {
                atendimentoBalcaoModulo.ZeraIcmsRetido(model.Empresa, model.Revenda, model.Contato);
            }
			// A ReterIR of 'S' forces totaling even when totaliza is false, so RecalculaIR below
			// always runs after Totaliza.
			if (totaliza || (cliente.ReterIR ?? ' ') == 'S')
            {
                atendimentoBalcaoModulo.Totaliza(
                    model.Empresa,
                    model.Revenda,
                    model.Contato,
                    model.SomaIcmsNormalEmNotaPecaImportada);
            }
			if ((cliente.ReterIR ?? ' ') == 'S')
            {
                atendimentoBalcaoModulo.RecalculaIR(model.Empresa, model.Revenda, model.Contato);
            }
            // Built from the same model after every recalculation call above has run.
            FormasPagamentoModel lstCondicoesPagamento = ListaCondicoesPagamento(model);

            return lstCondicoesPagamento;
        }

        /// <summary>
        /// Reads credit and billing settings from FIN_PARAMETRO for one empresa and revenda. The
        /// optional transaction is passed through so the read can take part in a caller's open
        /// transaction.
        /// </summary>
        private FinParametroModel ObterDadosFinParametro(int empresa, int revenda, DbTransaction transaction = null)
        {
            string query = @"SELECT DIAS_BLOQUEIO_CREDITO DiasBloqueioCredito, 
                                VAL_MINIMO_FATURAMENTO ValorMinimoFaturamento, ORDENAR_TITULOS_NRO_DIAS OrdenarTitulosNumeroDias,
                                CON_CONPAGCLI_SO_NFDESPESA ConConpagClienteSoNFDespesa, UTILIZAR_LIMITE_GRUPO UtilizarLimiteGrupo,
                                LIMITE_CREDITO_MENSAL LimiteCreditoMensal, NAOGERAR_TITPAGAR_MENOR_DTPROC NaoGerarTitPagarMenorDTPROC
                                FROM FIN_PARAMETRO
                                WHERE EMPRESA = :Empresa
                                AND REVENDA = :Revenda";

            return DbContext.Obter<FinParametroModel>(query, new { Empresa = empresa, Revenda = revenda }, transaction);
        }

        /// <summary>
        /// Reports an open advance by throwing, not through a return value. The balance is issued
        /// advances minus payments, minus amounts used in vehicle payments, minus committed
        /// amounts. Example: 1000 issued, 200 paid, 300 used and 400 committed leaves 100, so it
        /// throws. With 500 committed the balance is -100 and it returns normally.
        /// </summary>
        public void ClientePossuiAdiantamentoAberto(int empresa, int revenda, long contato, string tipoTransacao, int cliente)
        {
            // Read once and passed to all four sums, so they all use the same revenda scope.
            var usaAdiantamentoOutrasRevendas = UsaAdiantamentoOutrasRevendas(empresa, revenda);
            var valorTotalAdiantamentos = ValorTotalAdiantamentosCliente(empresa, revenda, contato, tipoTransacao, cliente, usaAdiantamentoOutrasRevendas);
            var valorTotalAdiantamentosPagos = ValorTotalPagoAdiantamentosCliente(empresa, revenda, contato, cliente, usaAdiantamentoOutrasRevendas);
            var valorTotalAdiantamentosUtilizados = ValorTotalUtilizadoAdiantamentosCliente(empresa, revenda, cliente, usaAdiantamentoOutrasRevendas);
            var valorTotalAdiantamentosComprometidos = ValorTotalComprometidoAdiantamentosCliente(empresa, revenda, cliente, usaAdiantamentoOutrasRevendas);

            //Atendendo o GLPI 1214725, possuindo algum valor total de Adiantamento, não deixar realizar a ação.
            if (valorTotalAdiantamentos - valorTotalAdiantamentosPagos - valorTotalAdiantamentosUtilizados - valorTotalAdiantamentosComprometidos > 0)
            {
                // The exception carries an OK-only dialog with the same message, plus code 208,
                // for the caller to show.
                BeltaroDialogConfirmationModel dialogo = ConfiguracoesComunsDeDialogo.DialogoOk("Cliente Possui Adiantamentos em Aberto.");
                throw new BeltaroException("Cliente Possui Adiantamentos em Aberto.", "", null, 208, "", dialogo);
            }
        }
        /// <summary>
        /// Sums the values of the client's AD titles with STATUS EM or PP in the empresa. A title
        /// tied to a revision contract counts only when that contract belongs to the same client
        /// and to the chassis of the attendance given by Empresa, Revenda and Contato.
        /// PAGAR_RECEBER must match the transaction type: TIPO 'S' maps to 'P' and 'E' maps to 'R'.
        /// Any other TIPO, or no matching transaction row, yields null, which matches no title, so
        /// the result is 0.
        /// </summary>
        public decimal ValorTotalAdiantamentosCliente(int empresa, int revenda, long contato, string tipoTransacao, int cliente, bool usaAdiantamentoOutrasRevendas)
        {
            string queryAdiantamentosCliente = @"select sum(FT.VAL_TITULO) TOT_VALOR
                             from FIN_TITULO FT
                            where FT.CLIENTE = :Cliente
                              and FT.EMPRESA = :Empresa
                              and FT.STATUS in ('EM', 'PP')
                              and FT.TIPO = 'AD'
                              and ((COALESCE(FT.CONTRATO_REVISAO, 0) = 0) or
                                   ((FT.CONTRATO_REVISAO > 0) and exists
                                    (select 1
                                       from OFI_CONTRATO_REVISAO
                                      where CONTRATO = FT.CONTRATO_REVISAO
                                        and CLIENTE = FT.CLIENTE
                                        and CHASSI = (select CHASSI
                                                        from OFI_ATENDIMENTO
                                                       where EMPRESA = :Empresa
                                                         and REVENDA = :Revenda
                                                         and CONTATO = :Contato))))
                              and FT.PAGAR_RECEBER = (select case
                                                               when TIPO = 'S' then 'P'
                                                               when TIPO = 'E' then 'R'
                                                             end as TIPO
                                                        from FAT_TIPO_TRANSACAO
                                                       where TIPO_TRANSACAO = :TipoTransacao)";

            // Appended after the closing PAGAR_RECEBER subquery, so the filter applies to FT
            // itself. When advances from other revendas are allowed, the whole empresa is summed
            // instead.
            if (!usaAdiantamentoOutrasRevendas)
            {
                queryAdiantamentosCliente += @"     and FT.REVENDA = :Revenda ";
            }

            // SUM over no rows returns null, which GetValueOrDefault turns into 0.
            return DbContext.ExecuteScalar<decimal?>(queryAdiantamentosCliente, new { Empresa = empresa, Revenda = revenda, Contato = contato, TipoTransacao = tipoTransacao, Cliente = cliente }).GetValueOrDefault(0);
        }

        /// <summary>
        /// Returns one row per AD title of the client, each holding the sum of that title's
        /// FIN_TITULO_PAGAMENTO payments or 0, and adds the rows up in C#. No STATUS filter applies
        /// here. The chassis lookup uses the title's own EMPRESA and REVENDA with the given
        /// Contato.
        /// </summary>
        public decimal ValorTotalPagoAdiantamentosCliente(int empresa, int revenda, long contato, int cliente, bool usaAdiantamentoOutrasRevendas)
        {
            string queryAdiantamentosPagos = @"select coalesce((select sum(VAL_PAGAMENTO)
                                              from FIN_TITULO_PAGAMENTO
                                             where EMPRESA = TP.EMPRESA
                                               and REVENDA = TP.REVENDA
                                               and TITULO = TP.TITULO
                                               and DUPLICATA = TP.DUPLICATA
                                               and CLIENTE = TP.CLIENTE
                                               and TIPO = TP.TIPO),
                                            0) TOTAL
                             from FIN_TITULO TP
                            where TP.EMPRESA = :Empresa
                              and TP.CLIENTE = :Cliente
                              and TP.TIPO = 'AD'
                              and ((COALESCE(CONTRATO_REVISAO, 0) = 0) or
                                   ((CONTRATO_REVISAO > 0) and exists (select 1
                                                                         from OFI_CONTRATO_REVISAO
                                                                        where CONTRATO = TP.CONTRATO_REVISAO
                                                                          and CLIENTE = TP.CLIENTE
                                                                          and CHASSI = (select CHASSI
                                                                                          from OFI_ATENDIMENTO
                                                                                         where EMPRESA = TP.EMPRESA
                                                                                           and REVENDA = TP.REVENDA
                                                                                           and CONTATO = :Contato))))";
            // Appended after the contract condition closes, so it restricts the outer TP rows.
            if (!usaAdiantamentoOutrasRevendas)
            {
                queryAdiantamentosPagos += @"     and TP.REVENDA = :Revenda ";
            }

            // Enumerable.Sum over nullable decimals skips nulls and yields 0 for an empty list, so
            // a client with no AD titles gives 0.
            return DbContext.ObterListaScalar<decimal?>(queryAdiantamentosPagos, new { Empresa = empresa, Revenda = revenda, Contato = contato, Cliente = cliente }).Sum().GetValueOrDefault(0);
        }

        /// <summary>
        /// For each AD title not in STATUS PT or CA, sums the VEI_PAGAMENTO values linked by
        /// REVENDA_TITULO, TITULO, DUPLICATA, CLIENTE and TIPO. Only payments with SITUACAO N or A
        /// count, and only when the negotiation's APR_GERENCIAL is not 'R' and the proposal's
        /// SITUACAO is not 7, 8 or 9. No revision-contract condition is applied, and no contato is
        /// needed.
        /// </summary>
        public decimal ValorTotalUtilizadoAdiantamentosCliente(int empresa, int revenda, int cliente, bool usaAdiantamentoOutrasRevendas)
        {
            string queryAdiantamentosUtilizados = @"select COALESCE((select sum(VP.VAL_PAGAMENTO)
                                              from VEI_PAGAMENTO VP
                                             inner join VEI_PROPOSTA PP on (PP.EMPRESA = VP.EMPRESA and
                                                                            PP.REVENDA = VP.REVENDA and
                                                                            PP.PROPOSTA = VP.PROPOSTA)
                                             inner join VEI_NEGOCIACAO VN on (VP.EMPRESA = VN.EMPRESA and
                                                                              VP.REVENDA = VN.REVENDA and
                                                                              VP.PROPOSTA = VN.PROPOSTA and
                                                                              VP.NEGOCIACAO = VN.NEGOCIACAO)
                                             where VP.EMPRESA = TP.EMPRESA
                                               and VP.REVENDA_TITULO = TP.REVENDA
                                               and VP.TITULO = TP.TITULO
                                               and VP.DUPLICATA = TP.DUPLICATA
                                               and VP.CLIENTE = TP.CLIENTE
                                               and VP.TIPO = TP.TIPO
                                               and VN.APR_GERENCIAL not in ('R')
                                               and VP.SITUACAO in ('N', 'A')
                                               and PP.SITUACAO not in ('7', '8', '9')),
                                            0) TOTAL
                             from FIN_TITULO TP
                            where TP.EMPRESA = :Empresa
                              and TP.CLIENTE = :Cliente
                              and TP.STATUS not in ('PT', 'CA')
                              and TP.TIPO = 'AD'";

            if (!usaAdiantamentoOutrasRevendas)
            {
                queryAdiantamentosUtilizados += @"     and TP.REVENDA = :Revenda ";
            }

            return DbContext.ObterListaScalar<decimal?>(queryAdiantamentosUtilizados, new { Empresa = empresa, Revenda = revenda, Cliente = cliente }).Sum().GetValueOrDefault(0);
        }

        /// <summary>
        /// Adds two amounts: OFI_FORMA_PAGAMENTO values of attendances with SITUACAO below 8, and
        /// OFI_FORMA_PAGAMENTO_OS values of service orders. Each row counts only when it points, by
        /// REVENDA_TITULO, TITULO and DUPLICATA, at an AD title of the client whose contact is not
        /// in SITUACAO 'F'. Only the first part also excludes titles in STATUS PT or CA.
        /// </summary>
        public decimal ValorTotalComprometidoAdiantamentosCliente(int empresa, int revenda, int cliente, bool usaAdiantamentoOutrasRevendas)
        {
            string queryAdiantamentosComprometidos = @"select sum(coalesce(F.VALOR, 0)) VAL_COMPROMETIDO
                             from OFI_FORMA_PAGAMENTO F
                            where exists (select T.EMPRESA
                                            from FIN_TITULO T
                                           inner join CAC_CONTATO C on (C.CLIENTE = T.CLIENTE)
                                           inner join (select EMPRESA, REVENDA, CONTATO, SITUACAO
                                                         from OFI_ATENDIMENTO) OAT on (OAT.EMPRESA = C.EMPRESA and
                                                                                       OAT.REVENDA = C.REVENDA and
                                                                                       OAT.CONTATO = C.CONTATO and
                                                                                       OAT.SITUACAO < 8 )
                                           where T.EMPRESA = :Empresa
                                             and T.CLIENTE = :Cliente
                                             and T.TIPO = 'AD'
                                             and C.SITUACAO <> 'F'
                                             and T.STATUS not in ('PT', 'CA')
                                             and C.EMPRESA = F.EMPRESA
                                             and C.REVENDA = F.REVENDA
                                             and C.CONTATO = F.CONTATO
                                             and F.EMPRESA = T.EMPRESA
                                             and F.REVENDA_TITULO = T.REVENDA
                                             and F.TITULO = T.TITULO
                                             and F.DUPLICATA = T.DUPLICATA";

            // This filter lands inside the EXISTS, on the title's revenda, because the closing
            // parenthesis is appended only afterwards. Moving the next line above this block would
            // place the filter in the outer query, where T is not in scope.
            if (!usaAdiantamentoOutrasRevendas)
            {
                queryAdiantamentosComprometidos += @"                    and T.REVENDA = :Revenda ";
            }

            queryAdiantamentosComprometidos += @")";               

            var outrasRevendas = DbContext.ExecuteScalar<decimal?>(queryAdiantamentosComprometidos, new { Empresa = empresa, Revenda = revenda, Cliente = cliente }).GetValueOrDefault(0);

            // In this query the EXISTS is already closed, so the revenda filter below applies to
            // the payment row F, not to the title.
            string querySomaOsVenda = @"select sum(coalesce(F.VALOR,0)) VAL_COMPROMETIDO
                              from OFI_FORMA_PAGAMENTO_OS F, OFI_ORDEM_SERVICO OS
                             where F.EMPRESA = :Empresa
                               and OS.REVENDA = F.REVENDA
                               and OS.EMPRESA = F.EMPRESA
                               and OS.NRO_OS = F.NRO_OS
                               and exists (select T.EMPRESA
                                      from FIN_TITULO T
                                     inner join CAC_CONTATO C on (C.CLIENTE = T.CLIENTE)
                                     where T.CLIENTE = :Cliente
                                       and T.TIPO = 'AD'
                                       and C.SITUACAO <> 'F'
                                       and C.EMPRESA = F.EMPRESA
                                       and C.REVENDA = F.REVENDA
                                       and C.CONTATO = OS.CONTATO
                                       and F.EMPRESA = T.EMPRESA
                                       and F.REVENDA_TITULO = T.REVENDA
                                       and F.TITULO = T.TITULO
                                       and F.DUPLICATA = T.DUPLICATA)";
            if (!usaAdiantamentoOutrasRevendas)
            {
                querySomaOsVenda += @"     and F.REVENDA = :Revenda ";
            }

            var outrasRevendasOsVenda = DbContext.ExecuteScalar<decimal?>(querySomaOsVenda, new { Empresa = empresa, Revenda = revenda, Cliente = cliente }).GetValueOrDefault(0);


            // Both scalar sums default to 0 when no row matches, so the total is never null.
            return outrasRevendas + outrasRevendasOsVenda;
        }

        /// <summary>
        /// A null USA_AD_OUTRASREVENDAS is read as 'N'. Only 'S' lets the four advance sums cover
        /// every revenda of the empresa.
        /// </summary>
        public bool UsaAdiantamentoOutrasRevendas(int Empresa, int Revenda)
        {
            string query = @"select coalesce(USA_AD_OUTRASREVENDAS, 'N') USA_AD_OUTRASREVENDAS
                             from FIN_PARAMETRO 
                            where EMPRESA = :Empresa
                              and REVENDA = :Revenda";
            char usaAdiantamentoOutrasRevendas = DbContext.ObterScalar<char>(query, new { Empresa = Empresa, Revenda = Revenda });
            return usaAdiantamentoOutrasRevendas == 'S';
        }

        /// <summary>
        /// Returns SQL text without running it, so the caller must bind :empresa and :cliente. A
        /// row comes back only when the client has at least one payment condition marked
        /// CONDICAO_ESPECIAL 'S' in that empresa.
        /// </summary>
        public string sqlClienteEspecial()
        {
            return @"SELECT DISTINCT CLIENTE 
                              from FAT_CLIENTE_PAGTO_ESPECIAL FCPE
                              INNER JOIN FAT_CONDICAO_PAGAMENTO FCP ON 
                              (FCP.EMPRESA = FCPE.EMPRESA
                              AND FCP.CONDICAO = FCPE.CONDICAO)
                              where FCPE.EMPRESA = :empresa
                              AND   CLIENTE = :cliente
                              AND FCP.CONDICAO_ESPECIAL = 'S' ";
        }
    }
}
