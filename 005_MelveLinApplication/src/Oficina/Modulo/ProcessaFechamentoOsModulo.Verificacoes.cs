/*
 * Runs the checks and write steps for closing a workshop service order, and holds the public entry
 * points that calculate, validate and apply discounts. The private steps read shared instance
 * state (Empresa, Revenda, Contato, NroOs, Usuario, Parametros, TipoServicoOs and DbTransaction),
 * so that state and the transaction must already be set when they run. The checks collect problems
 * and throw BeltaroParametrosRequestInvalidos or raise an ExceptionList, which stops the close.
 * CalcularDesconto fills Request and the discount fields itself before loading parameters and
 * items. AplicarDescontos sets DbTransaction itself, opening one when the caller passes none.
 */
using CurlThin.Enums;
using CurlThin.SafeHandles;
using MelveLin.Application.Pecas.Modulo;
using MelveLin.DTO.Interfaces;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Mobile;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Seguranca;
using MelveLin.DTO.Requests.Financeiro;
using MelveLin.DTO.Requests.Geral;
using MelveLin.DTO.Requests.Oficina;
using MelveLin.DTO.Requests.Veiculo;
using MelveLin.DTO.Results.Financeiro;
using MelveLin.DTO.Results.Mobile;
using MelveLin.DTO.Results.Oficina;
using MelveLin.Financeiro.Modulos;
using MelveLin.Financeiro.Models;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Utils;
using MelveLin.Pecas.Modulos;
using MelveLin.Pecas.Compartilhado;
using MelveLin.Utils;
using MelveLin.Utils.Geral;
using MelveLin.ExceptionManager;
using NPOI.SS.Formula.Functions;
using NPOI.Util.Collections;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Data;
using System.Data.Common;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using static System.Net.Mime.MediaTypeNames;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Application.Oficina.Modulo
{
    public partial class ProcessaFechamentoOsModulo : BaseModulo, IProcessaFechamentoOsModulo
    {
        /// <summary>
        /// Sends the current order's context to the promo engine for validation, inside the shared
        /// transaction.
        /// </summary>
        private void ValidaBeltaroPromo()
        {
            // CodigoOrigem is fixed at 28 here, and the request is always a non-return (Devolucao
            // false) with InitTck false.
            this.beltaroPromoMotorModulo.ValidaBeltaroPromo(new DTO.Requests.BeltaroPromo.Motor.BeltaroPromoBaseRequest()
            {
                Empresa = Empresa,
                Revenda = Revenda,
                Usuario = Usuario,
                CodigoOrigem = 28,
                Contato = Contato,
                Devolucao = false,
                InitTck = false,
                TipoServicoOS = TipoServicoOsString
            }, DbTransaction);
        }

        /// <summary>
        /// Updates the promo status for this contact through the same transaction, so the update
        /// rolls back with the rest of the close.
        /// </summary>
        private void AtualizaStatusBeltaroPromo()
        {
            this.beltaroPromoMotorModulo.AtualizaStatusBeltaroPromo(Empresa, Revenda, Contato, DbTransaction);
        }

        /// <summary>
        /// Builds a parts dispatch list (romaneio) from the quantities requested for this contact,
        /// inserts it, then updates each printable line with the price and quantity that were
        /// actually dispatched.
        /// </summary>
        private void VerificaRomaneioPecas()
        {
            // The origin code depends on whether a real order number exists: 28 when NroOs > 0,
            // otherwise 32. The same choice is repeated in the identifier below, and the two must
            // stay in step.
            List<BuscaQuantidadesRomaneioRequest> itensSolicitacoes = this.configuraRomaneioModulo.BuscaQuantidadesRomaneio(this.Empresa,
                                                                                                                this.Revenda,
                                                                                                                this.Contato,
                                                                                                                NroOs > 0 ? 28 : 32,
                                                                                                                this.DbTransaction);
            var identificador = new PecDadosIdentificacaoRomaneioSolicitadoModel()
            {
                Empresa = this.Empresa,
                Revenda = this.Revenda,
                Contato = this.Contato,
                Usuario = this.Usuario,
                CodigoOrigem = NroOs > 0 ? 28 : 32
            };
            // TestaOrigem picks an origin object from the identifier, and that object decides how
            // the requested quantities turn into romaneio items.
            var origem = SelPecaPaiOrigemModulo.TestaOrigem(identificador);
            var itens = origem.ObtemListaItensRomaneio(identificador, itensSolicitacoes);
            // Returns the new romaneio number, which the print lookup and the per-part update
            // below both need.
            var nroRomaneio = this.configuraRomaneioModulo.InserePecRomaneio(this.Empresa,
                                                                           this.Revenda,
                                                                           this.Contato,
                                                                           this.NroOs,
                                                                           itens,
                                                                           false,
                                                                           Usuario,
                                                                           null,
                                                                           null,
                                                                           false,
                                                                           DbTransaction);
            var requestImp = new PecIdentificadorRomaneioModel()
            {
                Empresa = this.Empresa,
                Revenda = this.Revenda,
                Romaneio = nroRomaneio,
                Origem = 'O',
                TipoOrigem = 'V',
                Usuario = this.Usuario,
            };
            // A separate PecRomaneioModulo is created on the same DbContext, and the current
            // transaction is passed to it so it can see the romaneio inserted just above.
            var modulo = new PecRomaneioModulo(base.DbContext);
            modulo.ObtemItensParaImpressao(requestImp, DbTransaction)
                .ForEach(x =>
                {
                    // Print lines are paired with items by ItemEstoquePub, taking the first match
                    // still in the list.
                    var item = itens.FirstOrDefault(y => y.ItemEstoquePub == x.ItemEstoquePub);
                    if (item != null)
                    {
                        x.ValorUnitario = item.ValUnitario;
                        x.Quantidade = item.QuantidadeParaImprimir;
                        // The matched item's price and print quantity are copied onto the print
                        // line, and the part update is written with that line's NroSolicitacao.
                        configuraRomaneioModulo.AtualizarPeca(Empresa, Revenda, Contato, item, nroRomaneio, x.NroSolicitacao, NroOs, false, DbTransaction);
                        // Removing the matched item means that a second print line with the same
                        // ItemEstoquePub pairs with the next remaining item, not with the same one
                        // again.
                        itens.Remove(item);
                    }
                });
        }

        /// <summary>
        /// Handles the deductible (franquia). An order whose type is 'F' must have its parameters
        /// configured before the value is applied; any other type only records a value when one is
        /// set.
        /// </summary>
        private void VerificaFranquia()
        {
            if (TipoServicoOs == 'F')
            {
                // With no NF service configured for the deductible, the close is refused before
                // anything is written.
                if (!Parametros.Oficina.ServicoNfFranquia.HasValue) throw new MelveLin.ExceptionManager.BeltaroParametrosRequestInvalidos("Serviço ref. a franquia não foi definido nos parametros da oficina.");

                // The stock item for the deductible is required only when FranquiaDescrLivre is
                // 'S'. A null FranquiaDescrLivre counts as 'N'.
                if (Parametros.Oficina.FranquiaDescrLivre.GetValueOrDefault('N') == 'S')
                    if (!Parametros.Oficina.ItemEstoqueFranquia.HasValue) throw new MelveLin.ExceptionManager.BeltaroParametrosRequestInvalidos("Peça ref. a franquia não foi definido nos parametros da oficina.");

                ofiOrdemServicoModulo.AplicaValorFranquiaNaOrdemServico(Empresa, Revenda, NroOs, DbTransaction);
            }
            else
            {
                // Example: ValFranquiaPecas 0 and ValFranquiaServicos 150 give 150 > 0, so
                // GravaValorFranquia runs. When both are zero, nothing is recorded.
                if ((Parametros.OrdemServico.ValFranquiaPecas + Parametros.OrdemServico.ValFranquiaServicos) > 0)
                    GravaValorFranquia();
            }
        }

        /// <summary>
        /// Checks that the payment methods entered for the order add up to its grand total. Orders
        /// with an internal service skip the check.
        /// </summary>
        private void VerificaPagamentoOs()
        {
            if (PossuiServicoInterno)
                return;

            // SUM over no matching rows returns NULL, which is how the case of no payment method
            // being entered is detected below.
            string sql = @"Select sum(VALOR) ValorPagamento
                          from OFI_FORMA_PAGAMENTO_OS
                         where EMPRESA = :Empresa
                           and REVENDA = :Revenda
                           and NRO_OS = :NroOs
                           and TIPO_SERVICO_OS = :TipoServicoOs
                           and ORIGEM = :Origem ";

            // Origem is fixed at 'G' and TipoServicoOs is passed as its string form.
            var valorPagamento = base.DbContext.ExecuteScalar<decimal?>(sql, new { Empresa = Empresa, Revenda = Revenda, NroOs = NroOs, TipoServicoOs = TipoServicoOsString, Origem = 'G' }, DbTransaction);
            if (!valorPagamento.HasValue)
            {
                throw new MelveLin.ExceptionManager.BeltaroParametrosRequestInvalidos("Forma de Pagamento não definida.");
            }

            // A nonzero result from CompareValue, with a tolerance of 0.001, is treated as a
            // mismatch. Example: payments totalling 99.90 against a TotGeral of 100.00 differ and
            // are rejected.
            if (CNPUtils.CompareValue(valorPagamento.GetValueOrDefault(), this.TotGeral, 0.001d) != 0)
            {
                throw new MelveLin.ExceptionManager.BeltaroParametrosRequestInvalidos("O valor para pagamento possui diferença.");
            }
        }

        /// <summary>
        /// Stamps a mechanic on the order's service entries. It uses the current user's own
        /// mechanic number first and the autoshop default mechanic second. When both are missing or
        /// zero, nothing is written.
        /// </summary>
        private void GravaMecanicoServicos()
        {
            int nroMecanico = ofiMecanicoModulo.MecanicoUsuario(Empresa, Revenda, Usuario).GetValueOrDefault();
            if (nroMecanico == 0)
            {
                nroMecanico = ofiParametroModulo.ObterMecanicoPadraoAutoshop(Empresa, Revenda).GetValueOrDefault();
            }

            if (nroMecanico > 0)
            {
                ofiServicoOSModulo.GravaMecanicoEmLancamentosDaOS(Empresa, Revenda, NroOs, nroMecanico, DbTransaction);
            }
        }

        /// <summary>
        /// Works out the final labour and parts discounts without writing anything. The percent and
        /// value fields are reconciled against the gross totals, and the result is returned with
        /// net values.
        /// </summary>
        public MelveLin.DTO.Results.Oficina.AplicarDescontoOsResult CalcularDesconto(AplicarDescontoOsRequest Request, bool AutoShop = false)
        {
            // Request and the discount fields are instance state, so they are assigned before
            // ObterParametros and ObterItensOs run. Calling this method overwrites whatever
            // Request an earlier call left behind.
            this.Request = new ProcessaFechamentoOsRequest()
            {
                Empresa = Request.Empresa,
                Revenda = Request.Revenda,
                NroOs = Request.NroOs.GetValueOrDefault(),
                Contato = Request.Contato,
                TipoServicoOs = Request.TipoServicoOs,
                TipoOs = Request.TipoOs,
                Usuario = Request.Usuario,
                ClienteNf = Request.ClienteNf,
            };
            this.PerDescontoMo = Request.PerDescontoMo;
            this.ValDescontoMo = Request.ValDescontoMo;
            this.PerDescontoPeca = Request.PerDescontoPeca;
            this.ValDescontoPeca = Request.ValDescontoPeca;

            this.PerDescontoMoBeltaroPromo = Request.PerDescontoMoBeltaroPromo;
            this.ValDescontoMoBeltaroPromo = Request.ValDescontoMoBeltaroPromo;
            this.PerDescontoPecaBeltaroPromo = Request.PerDescontoPecaBeltaroPromo;
            this.ValDescontoPecaBeltaroPromo = Request.ValDescontoPecaBeltaroPromo;

            // Autoshop mode is used only when the caller asks for it and there is no order number
            // yet (NroOs missing or ≤ 0).
            bool isAutoshop = false;
            if (AutoShop && Request.NroOs.GetValueOrDefault() <= 0)
                isAutoshop = true;

            ObterParametros(isAutoshop);

            var resultado = new DTO.Results.Oficina.AplicarDescontoOsResult();

            bool possuiDesconto = false;
            // Only the regular discounts count here. A promo-only discount takes the else branch,
            // which reports zero regular discount.
            possuiDesconto = (PerDescontoMo > 0 || ValDescontoMo > 0 || PerDescontoPeca > 0 || ValDescontoPeca > 0);

            List<FechaOsItensOsModel> itens = ObterItensOs(isAutoshop);
            // Gross totals are the sum of Qtde × ValUnitario per type ('P' parts, 'S' services),
            // passed through Arredonda(2), minus the promo value discount. Example: parts 2 × 60 +
            // 1 × 80 = 200, less a promo discount of 10, gives 190.
            TotBrutoPecas = (itens.Where(x => x.Tipo == 'P').Sum(x => x.Qtde * x.ValUnitario)).Arredonda(2) - ValDescontoPecaBeltaroPromo;
            TotBrutoServicos = (itens.Where(x => x.Tipo == 'S').Sum(x => x.Qtde * x.ValUnitario)).Arredonda(2) - ValDescontoMoBeltaroPromo;

            if (possuiDesconto)
            {
                // A percent discount on a zero total is cleared, so it cannot produce a value
                // discount or trip the 100% check.
                if (PerDescontoPeca > 0 && TotBrutoPecas.GetValueOrDefault() == 0)
                    PerDescontoPeca = 0;

                // When a value discount is given, the percent is recomputed from it. The caller's
                // percent is kept only if it matches to within 0.005 in currency.
                if (ValDescontoPeca > 0 && TotBrutoPecas.GetValueOrDefault() > 0)
                {
                    // Example: a value of 30 on a total of 200 gives 30 × 100 / 200 = 15%.
                    var valorPercentualCalculado = ((ValDescontoPeca * 100) / TotBrutoPecas.Value);
                    var diferenca = PerDescontoPeca - valorPercentualCalculado;
                    // The difference in percent points times the total equals 100 × the currency
                    // gap. A sent percent of 10 against the computed 15 gives |−5 × 200| = 1000 ≥
                    // 0.5, so 15 is used. A sent 15.0001 gives 0.02 < 0.5 and is kept.
                    PerDescontoPeca = (Math.Abs(diferenca * TotBrutoPecas.Value) < 0.5m) ? PerDescontoPeca : valorPercentualCalculado;
                }

                if (PerDescontoMo > 0 && TotBrutoServicos.GetValueOrDefault() == 0)
                    PerDescontoMo = 0;

                if (ValDescontoMo > 0 && TotBrutoServicos.GetValueOrDefault() > 0)
                {
                    var valorPercentualCalculado = ((ValDescontoMo * 100) / TotBrutoServicos.Value);
                    var diferenca = PerDescontoMo - valorPercentualCalculado;
                    PerDescontoMo = (Math.Abs(diferenca * TotBrutoServicos.Value) < 0.5m) ? PerDescontoMo : valorPercentualCalculado;
                }

                // A value is derived from the percent only when no value was given. Example: 10%
                // of 350 gives 35.
                if (PerDescontoMo > 0 && TotBrutoServicos.GetValueOrDefault() > 0 && ValDescontoMo == 0)
                    ValDescontoMo = (PerDescontoMo * TotBrutoServicos.Value) / 100;

                if (PerDescontoPeca > 0 && TotBrutoPecas.GetValueOrDefault() > 0 && ValDescontoPeca == 0)
                    ValDescontoPeca = (PerDescontoPeca * TotBrutoPecas.Value) / 100;

                // This runs after the reconciliation, so a value discount larger than its total
                // also fails here. Example: 250 on 200 gives 125%.
                if (PerDescontoPeca > 100 || PerDescontoMo > 100)
                {
                    throw new MelveLin.ExceptionManager.BeltaroParametrosRequestInvalidos("[Erro 2204] Desconto maior que 100%");
                }

                // Only the returned figures pass through Arredonda(2). The instance fields keep
                // their unrounded values.
                resultado.PerDescontoMo = PerDescontoMo.Arredonda(2);
                resultado.ValDescontoMo = ValDescontoMo.Arredonda(2);
                resultado.PerDescontoPeca = PerDescontoPeca.Arredonda(2);
                resultado.ValDescontoPeca = ValDescontoPeca.Arredonda(2);
                // Net values subtract the rounded discount from gross totals that already have the
                // promo value discount taken off.
                resultado.ValLiquidoPecas = TotBrutoPecas - resultado.ValDescontoPeca;
                resultado.ValLiquidoMo = TotBrutoServicos - resultado.ValDescontoMo;
                resultado.ValTotalLiquido = resultado.ValLiquidoPecas + resultado.ValLiquidoMo;
            }
            else
            {
                // With no regular discount, net equals gross. Gross may still have the promo value
                // discount deducted.
                resultado.PerDescontoMo = 0;
                resultado.ValDescontoMo = 0;
                resultado.PerDescontoPeca = 0;
                resultado.ValDescontoPeca = 0;
                resultado.ValLiquidoPecas = TotBrutoPecas;
                resultado.ValLiquidoMo = TotBrutoServicos;
                resultado.ValTotalLiquido = TotBrutoPecas + TotBrutoServicos;
            }

            // The promo discounts are echoed back from the request exactly as given, in both
            // branches.
            resultado.PerDescontoMoBeltaroPromo = Request.PerDescontoMoBeltaroPromo;
            resultado.ValDescontoMoBeltaroPromo = Request.ValDescontoMoBeltaroPromo;
            resultado.PerDescontoPecaBeltaroPromo = Request.PerDescontoPecaBeltaroPromo;
            resultado.ValDescontoPecaBeltaroPromo = Request.ValDescontoPecaBeltaroPromo;

            return resultado;
        }

        /// <summary>
        /// Validates a requested discount without writing. Exactly one mode is checked: autoshop
        /// when requested with no order number, otherwise order.
        /// </summary>
        public void VerificarDescontos(AplicarDescontoOsRequest Request, bool AutoShop = false)
        {
            bool isOs = true;
            bool isAutoshop = false;

            if (AutoShop && Request.NroOs.GetValueOrDefault() <= 0)
            {
                isOs = false;
                isAutoshop = true;
            }

            ValidarDesconto(Request, isOs, isAutoshop);
        }

        /// <summary>
        /// Validates and saves discounts. A transaction is opened here only when the caller passes
        /// none, and only that owned transaction is committed or rolled back here.
        /// </summary>
        public void AplicarDescontos(AplicarDescontoOsRequest Request, bool AutoShop = false, DbTransaction Transaction = null)
        {
            var createTransaction = false;

            if (Transaction == null)
            {
                this.DbTransaction = base.DbContext.BeginTrasaction();
                createTransaction = true;
            }
            else
                this.DbTransaction = Transaction;

            try
            {
                bool isAutoshop = false;
                bool isOs = true;
                // This query runs after DbTransaction is set, so it sees uncommitted rows in the
                // caller's transaction.
                bool possuiOrcamento = PossuiOrcamento(Request.Empresa, Request.Revenda, Request.Contato);

                // With AutoShop set and a real order number, both branches below run: the autoshop
                // one first, then the order one.
                if (AutoShop)
                {
                    isAutoshop = true;
                    if (Request.NroOs.GetValueOrDefault() <= 0)
                        isOs = false;
                }

                if (isAutoshop)
                {
                    // The fourth argument set to true is used only on this applying path.
                    // VerificarDescontos calls ValidarDesconto without it.
                    ValidarDesconto(Request, false, true, true);

                    GravaServico(isAutoshop, possuiOrcamento);
                    GravaItens(isAutoshop, possuiOrcamento);
                    // The budget flag is cleared after the autoshop write, so a following order
                    // write in the same call runs with possuiOrcamento false.
                    possuiOrcamento = false;
                }

                if (isOs)
                {
                    ValidarDesconto(Request, false, false, true);

                    GravaServico(false, possuiOrcamento);
                    GravaItens(false, possuiOrcamento);
                }

                // A transaction supplied by the caller is left open for the caller to commit.
                if (createTransaction)
                    base.DbContext.CommitTransaction(DbTransaction);
            }
            catch (Exception)
            {
                // The exception is rethrown after the rollback, so the caller still sees the
                // original error.
                if (createTransaction)
                    base.DbContext.RollbackTransaction(DbTransaction);
                throw;
            }
        }

        /// <summary>
        /// True when the contact has at least one budget whose SITUACAO is neither 8 nor 9.
        /// </summary>
        private bool PossuiOrcamento(int empresa, int revenda, long contato)
        {
            string sql = @" select count(0) from OFI_ORCAMENTO where EMPRESA = :empresa and REVENDA = :revenda and CONTATO = :contato and SITUACAO not in (8,9) ";
            return base.DbContext.ExecuteScalar<int>(sql, new { empresa, revenda, contato }, DbTransaction) > 0;
        }

        /// <summary>
        /// Marks each service entry of the order that is not yet closed as closed, one entry at a
        /// time. The lookup is filtered by NroSolicitacao, which becomes 0 when null.
        /// </summary>
        private void EncerraServicos()
        {
            ofiServicoOSModulo.ObterNroLancamentosNaoFechados(Empresa, Revenda, NroOs, TipoServicoOs, DbTransaction, Request.NroSolicitacao.GetValueOrDefault())
                .ForEach(nroLancamento =>
                {
                    ofiServicoOSModulo.GravaSituacaoFechadoEmLancamento(Empresa, Revenda, NroOs, nroLancamento, DbTransaction);
                });
        }

        /// <summary>
        /// Checks every part on the order for a mapped CFOP and an NCM, plus a PIS/COFINS CST
        /// mapping when the store requires one. All problems are collected and raised together at
        /// the end.
        /// </summary>
        private void VerificaCFOPeNCMItens()
        {
            // Grouping with HAVING sum(QUANTIDADE) > 0 drops items whose entries net to zero or
            // less. The extra condition from RetornaCondicaoSolPmsScania is built with the OPO.
            // alias prefix.
            string sql = @"select OPO.EMPRESA as Empresa,
                                OPO.REVENDA as Revenda,
                                OPO.NRO_OS as NroOS,
                                OTS.TIPO_SERVICO_OS as TipoServicoOs,
                                PIE.CODIGO_TRIBUTACAO_S as CodigoTributacaoS,
                                PIE.ITEM_ESTOQUE_PUB as ItemEstoquePub,
                                PIE.POSICAO_FISCAL as PosicaoFiscal,
                                COALESCE(PIE.BASE_PIS, 0) BasePis
                           from OFI_PECA_OS OPO,
                                PEC_ITEM_ESTOQUE PIE,
                                OFI_TIPO_SERVICO OTS
                          where OPO.EMPRESA = :Empresa
                            and OPO.REVENDA = :Revenda
                            and OPO.NRO_OS in ( :NroOs )
                            and OTS.TIPO_SERVICO_OS = :TipoServicoOs
                            and PIE.EMPRESA = OPO.EMPRESA
                            and PIE.ITEM_ESTOQUE = OPO.ITEM_ESTOQUE
                            and OTS.EMPRESA = OPO.EMPRESA
                            and OTS.REVENDA = OPO.REVENDA
                            and OTS.TIPO_SERVICO = OPO.TIPO_SERVICO
                            " + (RetornaCondicaoSolPmsScania("OPO.")) + @"
                          group by OPO.EMPRESA,
                                   OPO.REVENDA,
                                   OPO.NRO_OS,
                                   OTS.TIPO_SERVICO_OS,
                                   PIE.CODIGO_TRIBUTACAO_S,
                                   PIE.ITEM_ESTOQUE_PUB,
                                   PIE.POSICAO_FISCAL,
                                   PIE.BASE_PIS
                         having sum(OPO.QUANTIDADE) > 0 ";

            var listaPecas = base.DbContext.ObterLista<FechaOsTributaPecasOsModel>(sql, new
            {
                Empresa = this.Empresa,
                Revenda = this.Revenda,
                NroOs = this.NroOs,
                TipoServicoOs = this.TipoServicoOs,
            }, DbTransaction);

            string itemsSemNcm = "";

            ExceptionList erros = new ExceptionList();
            foreach (var peca in listaPecas)
            {
                // A CFOP of -1 means no mapping was found. The PIS/COFINS check is then skipped
                // for that part, but the NCM check below still runs.
                var cfop = MelveLin.Geral.Modulos.GerRetornaCodigoFiscalDeOperacao.RetornaCFO(Empresa, Revenda, Parametros.Revenda.Uf, TransacaoNF, ClienteNf, peca.CodigoTributacaoS, "P", "", peca.PosicaoFiscal, PvIndicadorPresenca);
                if (cfop == -1)
                {
                    // The UF shown is the store's when PvIndicadorPresenca is 1 and
                    // UsarPerAcrescimoPartilha is 'S', and the client's in every other case.
                    erros.AddMessage(String.Format("[Erro 2632] O item [{0}] com Código de Tributação [{1}], não possui CFOP mapeado para as seguintes informações: \r\nEmpresa [{2}] \r\nRevenda [{3}] \r\nTransação [{4}] \r\nCategoria de Cliente [{5}] \r\nUF [{6}] \r\nNão é possível enviar este atendimento para o Frente de Caixa.", peca.ItemEstoquePub, peca.CodigoTributacaoS, Empresa, Revenda, TransacaoNF,
                    Parametros.Cliente.Categoria, (PvIndicadorPresenca == 1 && Parametros.Revenda.UsarPerAcrescimoPartilha.GetValueOrDefault() == 'S') ? Parametros.Revenda.Uf : Parametros.Cliente.Uf));
                }
                else
                {
                    if (Parametros.Revenda.ExigeReferCstPisCofins.GetValueOrDefault('N') == 'S')
                    {
                        if (!Parametros.Impostos.IsentarPisCofinsPecas)
                        {
                            // Both flags default to 'S' and switch to 'C' on the conditions below.
                            char tipoPessoa = 'S';
                            char tipoBasePisCofins = 'S';

                            // A null BasePis reads as -1, so this is true only when BasePis has a
                            // value of zero or more.
                            if (peca.BasePis.GetValueOrDefault(-1m) == 0 || peca.BasePis.GetValueOrDefault(-1) > 0)
                            {
                                tipoBasePisCofins = 'C';
                            }

                            // A positive BasePis, or a client marked as a public body, selects
                            // 'C'.
                            if ((peca.BasePis.GetValueOrDefault(-1) > 0) || VerificaSeClienteOrgaoPublico(Parametros.PessoaJuridicaNf))
                            {
                                tipoPessoa = 'C';
                            }

                            if (MelveLin.Geral.FuncoesGerais.RetornaCstPisCofins(Empresa, Revenda, TransacaoNF, cfop, Parametros.Cliente.Fisjur, tipoPessoa, peca.PosicaoFiscal, tipoBasePisCofins) == null)
                            {
                                erros.AddMessage(String.Format("[Erro 2610] Não foi encontrado Mapeamento da Referência do CST do PIS/COFINS, para este: \nCFOP: [{0}]\nTipo de Transação: [{1}]  \nNCM: [{2}]  \nTipo de pessoa: [{3}]\nCom/Sem base de Pis / Cofins: [{4}]\nCom/Sem valor de Pis / Cofins: [{5}]\nPeça: [{6}].", new object[] { cfop, this.TransacaoNF, peca.PosicaoFiscal, (Parametros.Cliente.Fisjur == 'F') ? "Física" : (Parametros.Cliente.Fisjur == 'J') ? "Jurídica" : "Outras", (tipoBasePisCofins == 'C') ? "Com Base PIS/COFINS" : "Sem Base PIS/COFINS", (tipoPessoa == 'C') ? "Com valor PIS/COFINS" : "Sem valor PIS/COFINS", peca.ItemEstoquePub }));
                            }
                        }
                    }
                }
                // Parts without an NCM are listed with a trailing comma, and the list is passed
                // through FiltroVirgula before it goes into the message.
                if (!peca.PosicaoFiscal.HasValue)
                {
                    itemsSemNcm += peca.ItemEstoquePub + ",";
                }
            }
            if (!String.IsNullOrEmpty(itemsSemNcm))
            {
                erros.AddMessage(String.Format("Existem itens que estão sem NCM informado. Favor acertá-los para continuar. Itens: [{0}].", CNPUtils.FiltroVirgula(itemsSemNcm)));
            }
            // Raised once, after every part has been checked, so a single error reports all the
            // faulty parts.
            erros.RaiseBeltaroException();
        }

        /// <summary>
        /// A null model counts as not a public body. Otherwise the check is EhOrgaoPublico == 'S',
        /// with null reading as not 'S'.
        /// </summary>
        private bool VerificaSeClienteOrgaoPublico(FechaOsDadosPessoaJuridicaModel dadosPessoaJuridicaLocalModel)
        {
            if (dadosPessoaJuridicaLocalModel != null)
            {
                return dadosPessoaJuridicaLocalModel.EhOrgaoPublico.GetValueOrDefault() == 'S';
            }
            return false;
        }

        /// <summary>
        /// Checks that each service line on the order has a mapped CFOP, using the service-invoice
        /// client (ClienteNfSer) and its category and UF in the message.
        /// </summary>
        private void VerificaCFOPServicos()
        {
            ExceptionList erros = new ExceptionList();
            // Internal ('I') orders whose services are not printed on the invoice need no service
            // CFOP, so the check is skipped.
            if (TipoServicoOs == 'I' && ImprimeServicoNF.GetValueOrDefault() != 'S') return;

            // Lines whose SITUACAO is 'B' or whose quantity is zero or less are excluded. There is
            // no grouping, so each remaining line is checked and reported on its own.
            string sql = @"select SOS.EMPRESA as Empresa,
                                    SOS.REVENDA as Revenda,
                                    SOS.NRO_OS as NroOs,
                                    SOS.SERVICO as Servico,
                                    SE.MODELO_SERVICO as ModeloServico,
                                    SE.MAODEOBRA as MaoDeObra,
                                    SOS.NRO_LANCAMENTO as NroLancamento,
                                    SE.CODIGO_TRIBUTACAO as CodigoTributacao
                               from OFI_SERVICO_OS SOS,
                                    OFI_TIPO_SERVICO TP,
                                    OFI_SERVICO SE
                              where SOS.EMPRESA = :Empresa
                                and SOS.REVENDA = :Revenda
                                and SOS.NRO_OS in ( :NroOs  )
                                and SOS.SITUACAO <> 'B'
                                and SOS.QUANTIDADE > 0
                                and SE.EMPRESA = SOS.EMPRESA
                                and SE.SERVICO = SOS.SERVICO
                                and TP.EMPRESA = SOS.EMPRESA
                                and TP.REVENDA = SOS.REVENDA
                                and TP.TIPO_SERVICO = SOS.TIPO_SERVICO
                                and TP.TIPO_SERVICO_OS = :TipoServicoOs
                                " + (RetornaCondicaoSolPmsScania("SOS."));
            var listaServicos = base.DbContext.ObterLista<FechaOsTributaServicosOsModel>(sql, new
            {
                Empresa = this.Empresa,
                Revenda = this.Revenda,
                NroOs = this.NroOs,
                TipoServicoOs = this.TipoServicoOs,
            }, DbTransaction);

            foreach (var servico in listaServicos)
            {
                // Services pass no fiscal position (null) and use type "S", whereas parts pass
                // their NCM.
                if (MelveLin.Geral.Modulos.GerRetornaCodigoFiscalDeOperacao.RetornaCFO(Empresa, Revenda, Parametros.Revenda.Uf, TransacaoNF, ClienteNfSer, servico.CodigoTributacao, "S", "", null, PvIndicadorPresenca) == -1)
                {
                    erros.AddMessage(String.Format("[Erro 2632] O item [{0}] com Código de Tributação [{1}], não possui CFOP mapeado para as seguintes informações: \r\nEmpresa [{2}] \r\nRevenda [{3}] \r\nTransação [{4}] \r\nCategoria de Cliente [{5}] \r\nUF [{6}] \r\nNão é possível enviar este atendimento para o Frente de Caixa.", $"Modelo do Serviço: {servico.ModeloServico} Mão de Obra: {servico.MaoDeObra}", servico.CodigoTributacao, Empresa, Revenda, TransacaoNF,
                    Parametros.Cliente.CliNfSerCategoria, (PvIndicadorPresenca == 1 && Parametros.Revenda.UsarPerAcrescimoPartilha.GetValueOrDefault() == 'S') ? Parametros.Revenda.Uf : Parametros.Cliente.CliNfSerUf));
                }
            }
            // All missing mappings are raised together once every service line has been checked.
            erros.RaiseBeltaroException();
        }
    }
}
