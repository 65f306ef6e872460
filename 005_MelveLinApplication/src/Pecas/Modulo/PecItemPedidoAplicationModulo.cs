/*
 * Reorganizes a dealership's parts purchase orders inside one database transaction. It validates
 * the request, recalculates item situations and outstanding quantities, optionally cancels old
 * open items and their emptied orders, and optionally deletes finished or cancelled orders within
 * an emission period. ReorganizacaoPedidos is the only public entry point and runs the private
 * steps in a fixed order. Each private step receives the same transaction, and any exception in
 * them rolls it back and is rethrown wrapped in a BeltaroException. The module fields, built on
 * the shared DbContext, are used only for the per-order deletions across related tables.
 */
using MelveLin.DTO;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Pecas.Modulos;
using MelveLin.Application.Pecas.Modulo;
using System;
using System.Data;
using System.Linq;
using MelveLin.Utils;
using MelveLin.Oficina.Modulo;
using MelveLin.Faturamento.Modulo;
using MelveLin.Fabrica.Selrozo.Modulos;
using MelveLin.Fabrica.Drabetix.Modulo;
using MelveLin.Utils.CNPComponentes;
using MelveLin.ExceptionManager;
using System.Diagnostics;
using MelveLin.Application.Fabrica.GM;

namespace MelveLin.Application.Pecas.Modulo
{
    public class PecItemPedidoAplicationModulo : BaseModulo
    {

        #region Modules

        /// <summary>
        /// Helpers for each table touched when an order is deleted; only DeletaPedidosTabela calls
        /// them, in a fixed sequence.
        /// </summary>
        FatMovimentoItemModulo _fatMovimentoItemModulo;
        OfiPecaPendenteModulo _ofiPecaPendenteModulo;
        ToySugestaoModulo _toySugestaoModulo;
        GmcPedidoTransmitidoModulo _gmcPedidoTransmitidoModulo;
        GmcBacklogPedidoModulo _gmcBacklogPedidoModulo;
        PecItemPedidoModulo _pecItemPedidoModulo;
        PecPedidoModulo _pecPedidoModulo;

        #endregion

        #region BaseModulo

        /// <summary>
        /// Delegates with a null context; every helper below is then built from whatever DbContext
        /// the base class holds.
        /// </summary>
        public PecItemPedidoAplicationModulo() : this(null)
        {
        }

        public PecItemPedidoAplicationModulo(IMelveLinDbContext dbContext)
            : base(dbContext)
        {
            // All helpers share this instance's DbContext, so their statements can run inside the
            // transaction passed to them.
            _fatMovimentoItemModulo = new FatMovimentoItemModulo(DbContext);
            _ofiPecaPendenteModulo = new OfiPecaPendenteModulo(DbContext);
            _toySugestaoModulo = new ToySugestaoModulo(DbContext);
            _gmcPedidoTransmitidoModulo = new GmcPedidoTransmitidoModulo(DbContext);
            _gmcBacklogPedidoModulo = new GmcBacklogPedidoModulo(DbContext);
            _pecItemPedidoModulo = new PecItemPedidoModulo(DbContext);
            _pecPedidoModulo = new PecPedidoModulo(DbContext);
        }

        #endregion

        #region Util

        /// <summary>
        /// Validates and normalizes the request before any database work, then runs the steps and
        /// returns a fixed success message. At least one of CancelarPedidosAbertos and
        /// DeletarPedidosFinalizadosCancelados must be set, and each option demands its own
        /// parameters.
        /// </summary>
        public string ReorganizacaoPedidos(PecReorganizacaoPedidosRequest request)
        {
            IDbTransaction transaction = DbContext.BeginTrasaction();

            if (request.CancelarPedidosAbertos)
            {
                if (!request.DataEmissaoLimite.HasValue || !request.OpcaoCancelamento.HasValue)
                {
                    throw new BeltaroException("Necessário informar todos os parâmetros referentes ao Cancelamento de Pedidos.");
                }

                // The adjusted limit is written back to the request, because AtualizaPecaPendente
                // and CancelaItem both bind it from there as :DataEmissaoLimite.
                request.DataEmissaoLimite = request.DataEmissaoLimite.Value.UltimaHora();
            }

            if (request.DeletarPedidosFinalizadosCancelados)
            {
                // Deletion needs both period ends; if either is missing, the method throws before
                // any step runs.
                if (!request.PeriodoEmissaoPedidosInicial.HasValue || !request.PeriodoEmissaoPedidosFinal.HasValue)
                {
                    throw new BeltaroException("Necessário informar todos os parâmetros referentes a Exclusão de Pedidos.");
                }

                // Example: an initial day 10 with a final day 5 is rejected; equal dates pass.
                if (request.PeriodoEmissaoPedidosInicial.Value > request.PeriodoEmissaoPedidosFinal.Value)
                {
                    throw new BeltaroException("Data final inferior a data inicial informada.");
                }

                // Both ends are normalized before DeletaPedidos binds them as
                // :PeriodoEmissaoPedidosInicial and :PeriodoEmissaoPedidosFinal.
                request.PeriodoEmissaoPedidosInicial = request.PeriodoEmissaoPedidosInicial.Value.PrimeiraHora();
                request.PeriodoEmissaoPedidosFinal = request.PeriodoEmissaoPedidosFinal.Value.UltimaHora();
            }

            // Checked after the per-option checks, so a request with neither flag set only fails
            // here.
            if (!request.CancelarPedidosAbertos && !request.DeletarPedidosFinalizadosCancelados)
            {
                throw new BeltaroException("Necessário informar pelo menos uma das duas opções (Cancelamento ou Exclusão) dos Pedidos.");
            }

            try
            {
                // Runs first so that fully received items become situation '3'. This lets their
                // orders pass the deletion filter in DeletaPedidos and gives QTD_PEDIDA a fresh
                // starting value.
                AcertaQuantidadePedida(request, transaction);

                // The brand and the Drabetix RIM parameter are read through modules created
                // without this instance's DbContext.
                GerRevendaModulo gerRevendaModulo = new GerRevendaModulo(request.Empresa, request.Revenda);
                NisParametroModulo _nisParametroModulo = new NisParametroModulo();
                // The RIM filters apply only when the dealership brand is "NISS" and the Drabetix
                // parameter returns "S".
                bool utilizaRim = gerRevendaModulo.Marca == "NISS" && _nisParametroModulo.UtilizaRimDrabetix(request.Empresa, request.Revenda) == "S";

                // Order matters here. AtualizaPecaPendente must read the open items before
                // CancelaItem sets them to '9'. AcertaQuantidadePedida then runs again so the
                // cancelled items drop out of QTD_PEDIDA. The utilizaRim value computed above is
                // passed to both CancelaItem and DeletaPedidos.
                if (request.CancelarPedidosAbertos)
                {
                    AtualizaPecaPendente(request, transaction);
                    CancelaItem(request, utilizaRim, transaction);
                    AcertaQuantidadePedida(request, transaction);
                }

                if (request.DeletarPedidosFinalizadosCancelados)
                {
                    // When both options are set, this runs after cancellation, so orders just
                    // cancelled can also be deleted if their emission date falls in the period.
                    DeletaPedidos(request, utilizaRim, transaction);
                }

                DbContext.CommitTransaction(transaction);

                return "Reorganização Executada!";
            }
            catch (Exception ex)
            {
                // The rollback undoes every step, including each helper deletion, since all of
                // them received this transaction.
                DbContext.RollbackTransaction(transaction);
                throw new BeltaroException(ex, "Erro Durante o Processo!", ex.Message, new StackTrace(true));
            }
        }

        /// <summary>
        /// First marks as situation '3' every item whose received quantity equals its ordered
        /// quantity, for example ordered 10 and received 10. Cancelled '9' items are left
        /// untouched.
        /// </summary>
        private void AcertaQuantidadePedida(PecReorganizacaoPedidosRequest request, IDbTransaction transaction = null)
        {
            string sql = @" update PEC_ITEM_PEDIDO
                              set SITUACAO = '3'
                            where EMPRESA = :Empresa
                              and REVENDA = :Revenda
                              and QTDE_BAIXADA = QTDE_PEDIDA
                              and SITUACAO <> '9' ";

            DbContext.Execute(sql, request, transaction);

            sql = @"   update PEC_ITEM_REVENDA
                            set QTD_PEDIDA = coalesce((select sum(coalesce(PIP.QTDE_PEDIDA,0) - coalesce(PIP.QTDE_BAIXADA,0))
                                                         from PEC_ITEM_PEDIDO PIP
                                                   inner join PEC_PEDIDO PPE on (PPE.EMPRESA = PIP.EMPRESA and 
                                                                                 PPE.REVENDA = PIP.REVENDA and
                                                                                 PPE.PEDIDO  = PIP.PEDIDO)
                                                        where PIP.EMPRESA = :Empresa
                                                          and PIP.REVENDA = :Revenda
                                                          and PIP.EMPRESA = PEC_ITEM_REVENDA.EMPRESA
                                                          and PIP.REVENDA = PEC_ITEM_REVENDA.REVENDA
                                                          and PIP.ITEM_ESTOQUE = PEC_ITEM_REVENDA.ITEM_ESTOQUE
                                                          and PIP.SITUACAO <> 9
                                                          and PPE.SITUACAO <> 9),0)
                          where EMPRESA = :Empresa
                            and REVENDA = :Revenda
                            and ((QTD_PEDIDA <> coalesce((select sum(coalesce(PIP.QTDE_PEDIDA,0) - coalesce(PIP.QTDE_BAIXADA,0))
                                                            from PEC_ITEM_PEDIDO PIP
                                                      inner join PEC_PEDIDO PPE on (PPE.EMPRESA = PIP.EMPRESA and
                                                                                    PPE.REVENDA = PIP.REVENDA and
                                                                                    PPE.PEDIDO  = PIP.PEDIDO)
                                                           where PIP.EMPRESA = PEC_ITEM_REVENDA.EMPRESA
                                                             and PIP.REVENDA = PEC_ITEM_REVENDA.REVENDA
                                                             and PIP.ITEM_ESTOQUE = PEC_ITEM_REVENDA.ITEM_ESTOQUE
                                                             and PIP.SITUACAO <> 9
                                                             and PPE.SITUACAO <> 9),0))
                            or (QTD_PEDIDA <> 0 and coalesce((select sum(coalesce(PIP.QTDE_PEDIDA,0) - coalesce(pip.QTDE_BAIXADA,0))
                                                                from PEC_ITEM_PEDIDO PIP
                                                          inner join PEC_PEDIDO PPE on (PPE.EMPRESA = PIP.EMPRESA and
                                                                                        PPE.REVENDA = PIP.REVENDA and
                                                                                        PPE.PEDIDO  = PIP.PEDIDO)
                                                               where PIP.EMPRESA = PEC_ITEM_REVENDA.EMPRESA
                                                                 and PIP.REVENDA = PEC_ITEM_REVENDA.REVENDA
                                                                 and PIP.ITEM_ESTOQUE = PEC_ITEM_REVENDA.ITEM_ESTOQUE
                                                                 and PIP.SITUACAO <> 9
                                                                 and PPE.SITUACAO <> 9),0) = 0)) ";

            DbContext.Execute(sql, request, transaction);
        }

        /// <summary>
        /// Applies only to Selrozo dealerships and to orders with TIPO_PEDIDO_SELROZO '3'. For each
        /// matching open item, a positive reservation code from the Selrozo suggestion moves the
        /// workshop pending part to that order. A code of zero or less leaves it unchanged.
        /// </summary>
        private void AtualizaPecaPendente(PecReorganizacaoPedidosRequest request, IDbTransaction transaction = null)
        {
            ToySugestaoModulo _toySugestaoModulo = new ToySugestaoModulo(DbContext);
            OfiPecaPendenteModulo ofiPecaPendenteModulo = new OfiPecaPendenteModulo(DbContext);

            // Nothing happens unless CNPMarcas.VerificaMarca matches the dealership's brand
            // against "TOYO".
            if (CNPMarcas.VerificaMarca(GerMarcaModulo.ObterMarca(request.Empresa, request.Revenda), "TOYO"))
            {
                string sql = @" select PP.PEDIDO as Pedido, 
                                      PIP.ITEM_ESTOQUE as ItemEstoque
                                 from PEC_ITEM_PEDIDO PIP
                           inner join PEC_PEDIDO PP on (PP.EMPRESA = PIP.EMPRESA and
                                                        PP.REVENDA = PIP.REVENDA and
                                                        PP.PEDIDO  = PIP.PEDIDO)
                                 where PIP.EMPRESA = :Empresa
                                  and PIP.REVENDA = :Revenda
                                  and PP.TIPO_PEDIDO_SELROZO = '3' ";

                // Uses the same situation filter as CancelaItem: with CancelarPedidosBO, situation
                // '1' items are included along with '0'.
                if (request.CancelarPedidosBO)
                {
                    sql += " and PIP.SITUACAO in ('0','1')";
                }
                else
                {
                    sql += " and PIP.SITUACAO = '0'";
                }

                // DataRecebimentoSugestao compares the order header's emission date, while
                // DataEmissaoPedido compares the item's. Both keep items with no item emission
                // date, and any other option adds no date filter.
                if (request.OpcaoCancelamento == OpcaoCancelamento.DataRecebimentoSugestao)
                {
                    sql += " and (PP.DTA_EMISSAO <= :DataEmissaoLimite or PIP.DTA_EMISSAO is null)";
                }

                if (request.OpcaoCancelamento == OpcaoCancelamento.DataEmissaoPedido)
                {
                    sql += " and (PIP.DTA_EMISSAO <= :DataEmissaoLimite or PIP.DTA_EMISSAO is null)";
                }

                sql += " order by PP.PEDIDO";

                // Rows are ordered by order number, and each row pairs an order with one stock
                // item.
                var lista = DbContext.ObterLista<PecBuscaPedidosResponse>(sql, request, transaction);

                foreach (var item in lista)
                {
                    // The suggestion is looked up per item, so an order with several matching
                    // items is queried once for each of them.
                    var codigoPedidoReserva = _toySugestaoModulo.GetToySugestaoPedido(request.Empresa, request.Revenda, item.Pedido, transaction);

                    if (codigoPedidoReserva > 0)
                    {
                        ofiPecaPendenteModulo.AtualizaOfiPecaPendentePedido(request.Empresa, request.Revenda, item.Pedido, item.ItemEstoque, codigoPedidoReserva, transaction);
                    }
                }
            }
        }

        /// <summary>
        /// Sets matching open items of the dealership to situation '9'. It then marks as '9' each
        /// order of the dealership that has no item left outside situation '9'. The filter
        /// fragments are appended to the base update in sequence.
        /// </summary>
        private void CancelaItem(PecReorganizacaoPedidosRequest request, bool utilizaRIM, IDbTransaction transaction = null)
        {
            string concatenaItemPedido = "";

            string sql = @" update PEC_ITEM_PEDIDO 
                           set SITUACAO = '9'
                           where EMPRESA = :Empresa
                             and REVENDA = :Revenda ";

            #region Pecas_RIM_Drabetix

            if (utilizaRIM)
            {
                // With RIM on, orders are skipped when their three-character PEDIDO substring,
                // built by MontaSubString for the current database, equals 'RIM'. Also skipped are
                // all items of any order holding an item with STATUS_PD001 'O' or 'E'.
                concatenaItemPedido += " AND " + CNPUtils.MontaSubString("PEC_ITEM_PEDIDO.PEDIDO", "0", "3", DbContext.IsOracle()) + " <> 'RIM'";

                concatenaItemPedido += @" AND NOT EXISTS ( SELECT B.PEDIDO
                                                  FROM PEC_ITEM_PEDIDO B 
                                                  WHERE B.EMPRESA = PEC_ITEM_PEDIDO.EMPRESA
                                                    AND B.REVENDA = PEC_ITEM_PEDIDO.REVENDA
                                                    AND B.PEDIDO  = PEC_ITEM_PEDIDO.PEDIDO 
                                                    AND ((B.STATUS_PD001 = 'O' ) OR (B.STATUS_PD001 = 'E')))";
            }
            #endregion

            if (request.CancelarPedidosBO)
            {
                concatenaItemPedido += " and SITUACAO in ('0','1') ";
            }
            else
            {
                concatenaItemPedido += " and SITUACAO = '0' ";
            }

            // OpcaoCancelamento has a value here because ReorganizacaoPedidos rejects a
            // cancellation request without it. The unqualified DTA_EMISSAO in the null test refers
            // to the item row, so an item with no emission date of its own is cancelled whatever
            // the order's date.
            if (request.OpcaoCancelamento.Value == OpcaoCancelamento.DataRecebimentoSugestao)
            {
                concatenaItemPedido += @" and ((select DTA_EMISSAO from PEC_PEDIDO
                                        where EMPRESA = PEC_ITEM_PEDIDO.EMPRESA
                                          and REVENDA = PEC_ITEM_PEDIDO.REVENDA
                                          and PEDIDO  = PEC_ITEM_PEDIDO.PEDIDO) <= :DataEmissaoLimite
                                           or DTA_EMISSAO is null) ";
            }

            if (request.OpcaoCancelamento.Value == OpcaoCancelamento.DataEmissaoPedido)
            {

                concatenaItemPedido += " and (DTA_EMISSAO <= :DataEmissaoLimite or DTA_EMISSAO is null) ";
            }

            DbContext.Execute(sql + concatenaItemPedido, request, transaction);

            // An order with no items at all also satisfies NOT EXISTS and is marked '9'. The
            // update covers every order of the dealership, not only those touched above;
            // MontaSQLTop builds the single-row subquery for the current database.
            sql = @" update PEC_PEDIDO set SITUACAO = '9'
                         where EMPRESA  = :Empresa
                           and REVENDA  = :Revenda
                           and not exists (" + CNPUtils.MontaSQLTop(@"1 from PEC_ITEM_PEDIDO
                                                                    where EMPRESA = PEC_PEDIDO.EMPRESA
                                                                      and REVENDA = PEC_PEDIDO.REVENDA
                                                                      and PEDIDO = PEC_PEDIDO.PEDIDO
                                                                      and SITUACAO <> '9' ", DbContext.IsOracle(), false) + ") ";

            DbContext.Execute(sql, request, transaction);
        }

        /// <summary>
        /// Selects the dealership's orders that meet the filters below, then removes each one
        /// through DeletaPedidosTabela.
        /// </summary>
        private void DeletaPedidos(PecReorganizacaoPedidosRequest request, bool utilizaRim, IDbTransaction transaction = null)
        {

            string concatenaItemPedido = "";

            string sql = @" select PEDIDO
                                 from PEC_PEDIDO A
                                where EMPRESA = :Empresa
                                  and REVENDA  = :Revenda";

            #region Pecas_RIM_Drabetix
            if (utilizaRim)
            {
                // Applies the same RIM exclusions as CancelaItem, here to whole orders through
                // alias A.
                concatenaItemPedido += " AND " + CNPUtils.MontaSubString("A.PEDIDO", "0", "3", DbContext.IsOracle()) + " <> 'RIM'";

                concatenaItemPedido += @" AND NOT EXISTS ( SELECT B.PEDIDO
                                             FROM PEC_ITEM_PEDIDO B 
                                             WHERE B.EMPRESA = A.EMPRESA
                                               AND B.REVENDA = A.REVENDA
                                               AND B.PEDIDO  = A.PEDIDO 
                                               AND ((B.STATUS_PD001 = 'O') OR (B.STATUS_PD001 = 'E')))";

            }
            #endregion

            // Excludes any order that still has an item in situations 0–2 or 4–8. Only orders
            // whose items are all '3' or '9', or that have no items, can be deleted.
            concatenaItemPedido = concatenaItemPedido + " and not exists (" + (CNPUtils.MontaSQLTop(@"1 from PEC_ITEM_PEDIDO
                                                                           where EMPRESA = A.EMPRESA
                                                                             and REVENDA = A.REVENDA
                                                                             and PEDIDO  = A.PEDIDO
                                                                             and SITUACAO in ('0','1','2','4','5','6','7','8') ", DbContext.IsOracle(), false)) + ") ";

            // Emission dates are cast to date before the range test; InclusiveNaoEmitidos also
            // selects orders with no emission date.
            if (request.InclusiveNaoEmitidos)
            {
                concatenaItemPedido += " and (cast(DTA_EMISSAO as date) between :PeriodoEmissaoPedidosInicial and :PeriodoEmissaoPedidosFinal or DTA_EMISSAO is null)";
            }
            else
            {
                concatenaItemPedido += " and cast(DTA_EMISSAO as date) between :PeriodoEmissaoPedidosInicial and :PeriodoEmissaoPedidosFinal";
            }

            // Only PEDIDO is selected; each row's Pedido identifies one order to delete.
            var lista = DbContext.ObterLista<PecBuscaPedidosResponse>(sql + concatenaItemPedido, request, transaction);

            if (lista.Any())
            {
                foreach (var item in lista)
                {
                    DeletaPedidosTabela(item, request.Empresa, request.Revenda, transaction);
                }
            }
        }

        /// <summary>
        /// Removes the order's rows from the related tables one call at a time, ending with its
        /// PEC_ITEM_PEDIDO rows and then the PEC_PEDIDO header. All calls use the caller's
        /// transaction, so a failure in any of them is undone by the rollback in
        /// ReorganizacaoPedidos.
        /// </summary>
        private void DeletaPedidosTabela(PecBuscaPedidosResponse pedido, int empresa, int revenda, IDbTransaction transaction = null)
        {
            _fatMovimentoItemModulo.DeletaPedidosTabelaFatMovimentoItem(empresa, revenda, pedido.Pedido, transaction);
            _ofiPecaPendenteModulo.DeletaPedidosTabelaOfiPecaPendente(empresa, revenda, pedido.Pedido, transaction);
            _toySugestaoModulo.DeletaPedidosTabelaToySugestao(empresa, revenda, pedido.Pedido, transaction);
            _gmcPedidoTransmitidoModulo.DeletaPedidosTabelaGmcPedidoTransmitido(empresa, revenda, pedido.Pedido, transaction);
            _gmcBacklogPedidoModulo.DeletaPedidosTabelaGmcBacklogPedido(empresa, revenda, pedido.Pedido, transaction);
            _pecItemPedidoModulo.DeletaPedidosTabelaPecItemPedido(empresa, revenda, pedido.Pedido, transaction);
            _pecPedidoModulo.DeletaPedidosTabelaPecPedido(empresa, revenda, pedido.Pedido, transaction);
        }
        #endregion
    }
}
