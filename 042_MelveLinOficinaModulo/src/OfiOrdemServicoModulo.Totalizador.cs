/*
 * Builds and runs the search behind the workshop order totals. Request filters become SQL
 * conditions, an engine-specific select computes per-order values, and one aggregate query over
 * that select returns the count, the average open days and the money totals. Filter entries are
 * collected in a list first and appended after the fixed company and store condition. The select
 * head for the current engine must first be completed by the Dias expression and the shared join
 * and WHERE tail. The totals query wraps the finished select before ORDER BY is appended, and the
 * list query then runs the same text. Both queries read their named parameters from the request,
 * which is also changed in place when its final opening date is missing.
 */
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.Oficina.Modulo
{
    public partial class OfiOrdemServicoModulo : BaseModulo, IOfiOrdemServicoModulo
    {
        #region ObterTotalizadorOrdemServico
        /// <summary>
        /// Builds one SQL select of workshop orders from the request filters, wraps it in an
        /// aggregate query for the totals, then runs the same select again for the item list. Date
        /// ranges are checked first, so a reversed range fails before any database work. The method
        /// throws when no order matches, so callers never receive an empty list. It also sets
        /// request.DataFinalAberturaOS when it is null, and the caller sees that change.
        /// </summary>
        public OfiOrdemServicoResponse ObterTotalizadorOrdemServico(OfiOrdemServicoRequest request)
        {
            // Each entry is one WHERE condition with no leading connector. They are joined with "
            // and " after the fixed company and store filter, so the order of the entries does not
            // change the result. Entries that use ":Name" rely on the request having a property
            // with that name, because the request object is passed as the parameter source.
            List<string> selFiltroLicencas = new();

            // Receives an SQL list of order numbers that is spliced into "OS.NRO_OS in (...)". It
            // stays empty when that filter is not requested, and an empty value adds no condition
            // at all.
            var osPendentesDevolucao = string.Empty;

            // Holds the main select, built in a fixed order: the engine-specific head that stops
            // inside the Dias CASE, then the Dias expression, then the shared tail ending in
            // "where", then the company and store condition, then the optional conditions, and,
            // only after the totals query has copied it, the ORDER BY. Each line value is quantity
            // times price, minus the discount, plus the deductible discount. For example, 2 x
            // 50.00 with a 10.00 discount and a 5.00 deductible discount gives 95.00 toward
            // SubTotal but 90.00 toward TotalLiquido, which leaves the deductible part out.
            var selOficinaOS = string.Empty;
            // Filled only on the DB2 path, where it adds the LATERAL sources OPO and OSO after the
            // VF join. On every other engine it stays empty and the totals come from correlated
            // subqueries in the select list.
            var joinListaItems = string.Empty;

            // Set whenever the broad OR block on the closing dates has been added. The Find branch
            // checks it so the general closing date is not filtered a second time.
            var jaAdicionouFiltroDatasEncerramento = false;

            // ListaItems starts as an empty list so the response is fully formed before the
            // queries run. It is replaced by the query result further down.
            var response = new OfiOrdemServicoResponse();
            response.ListaItems = new List<OfiOrdemServicoItemResponse>();

            // Used only in the branch for users without function 684, to find the seller linked to
            // the current user. It is created before the permission check, so it exists on every
            // call even when that branch is not taken.
            var vendedorModulo = new FatVendedorModulo();

            //VALIDA SE A DATA FINAL FOI INFERIOR A DATA INICIAL
            if (request.DataInicialAberturaOS.HasValue && request.DataFinalAberturaOS.HasValue && request.DataFinalAberturaOS.Value < request.DataInicialAberturaOS.Value)
                throw new BeltaroException("Data final inferior a data inicial informada.");

            // Same reversed-range check as for the opening dates, here for the closing dates per
            // service type. Both ends must be present for the check to run, and equal dates pass.
            if (request.DataInicialEncerramentoTipoOS.HasValue && request.DataFinalEncerramentoTipoOS.HasValue && request.DataFinalEncerramentoTipoOS.Value < request.DataInicialEncerramentoTipoOS.Value)
                throw new BeltaroException("Data final inferior a data inicial informada.");

            // Same check for the insurance-deductible closing dates. Equal dates pass, and a
            // single given end is not validated.
            if (request.DataInicialEncerramentoFranquia.HasValue && request.DataFinalEncerramentoFranquia.HasValue && request.DataFinalEncerramentoFranquia.Value < request.DataInicialEncerramentoFranquia.Value)
                throw new BeltaroException("Data final inferior a data inicial informada.");

            //SE o parametro vinher informado e seu valor for SIM os registros de Ordem de serviço virão somente aquelas que possuirem itens de nota de servico que estão cancelados e com o retorno de devolução não concluído
            if (request.SomenteOSNotaServicoCanceladaComPecasPendentesDevolucao is not null &&
                request.SomenteOSNotaServicoCanceladaComPecasPendentesDevolucao.Value)
            {
                // The returned list is not bound as a parameter. It is spliced into the SQL text
                // as an IN list, so it must already be valid SQL for that position.
                osPendentesDevolucao = RetornaOSPendentesDeDevolucao(request);
            }

            // Client comes from the CAC_CONTATO join, not from OFI_ATENDIMENTO.
            if (request.CodigoCliente is not null)
                selFiltroLicencas.Add($" CONTATO.CLIENTE = :CodigoCliente ");

            // Exact match on the plate, bound as a parameter. Unlike the chassis filter below, a
            // partial plate finds nothing. An empty string counts as no filter, the same as null.
            if (!string.IsNullOrEmpty(request.Placa))
                selFiltroLicencas.Add($" ATENDE.PLACA = :Placa ");

            // The contact is read from the order itself, while the client filter above goes
            // through CAC_CONTATO. When both are given, the order's contact must also belong to
            // that client, or the row is dropped.
            if (request.CodigoContato is not null)
                selFiltroLicencas.Add($" OS.CONTATO = :CodigoContato ");

            // Exact order number. It can coexist with the pending-return IN list, which also
            // restricts OS.NRO_OS, so the number must appear in both for the row to remain.
            if (request.NumeroOS is not null)
                selFiltroLicencas.Add($" OS.NRO_OS = :NumeroOS ");

            // A comma-separated selection bound as a single named parameter inside IN.
            if (!string.IsNullOrEmpty(request.SelRegistroCategoriaOS))
                selFiltroLicencas.Add($" OS.CATEGORIA_OS in (:SelRegistroCategoriaOS) ");

            // Same pattern as the category filter. The whole selection string is one bound value
            // inside IN, so how several codes are matched depends on how the data layer expands
            // :SelRegistroDepartamento.
            if (!string.IsNullOrEmpty(request.SelRegistroDepartamento))
                selFiltroLicencas.Add($" ATENDE.DEPARTAMENTO in (:SelRegistroDepartamento) ");

            // Single quotes are doubled so the value stays inside the SQL literal. The pattern has
            // only a leading %, so it matches chassis numbers that end with the given text. For
            // example, "1234" matches "9BWZZZ1234" but not "12349BW".
            if (!string.IsNullOrEmpty(request.Chassi))
                selFiltroLicencas.Add($" ATENDE.CHASSI LIKE '%" + request.Chassi.Replace("'", "''") + "' ");

            // Users holding function 684 may filter by any seller or by none. Everyone else is
            // restricted to the seller linked to their own user. When no seller is linked, no
            // seller condition is added at all.
            if (funcoesGerais.PermissaoFuncao(request.CodigoUsuario, 684))
            {
                // With the permission, a missing seller code means no seller condition, so orders
                // of every seller are listed. A given code is bound through :CodigoVendedor.
                if (request.CodigoVendedor is not null)
                    selFiltroLicencas.Add($" ATENDE.VENDEDOR = :CodigoVendedor ");
            }
            else
            {
                // The seller code found here is written straight into the SQL text rather than
                // bound as a parameter.
                var vendedor = vendedorModulo.ObterVendedorPorUsuario(request.CodigoEmpresa, request.CodigoRevenda, request.CodigoUsuario, false);
                // Only a null result skips the restriction. Any returned value limits the list to
                // that one seller, and the request's CodigoVendedor is never consulted on this
                // path, so a user without the permission cannot widen or change the seller filter.
                if (vendedor is not null)
                    selFiltroLicencas.Add($" ATENDE.VENDEDOR = {vendedor} ");
            }

            // Overall order status, independent of SituacaoTipoOS further down, which can add
            // OS.SITUACAO_OS not in (7, 9) as well. For example, Encerrada here (status 9)
            // combined with a non-closed SituacaoTipoOS, when that block runs, leaves no row, and
            // the method then ends with the not-found exception.
            if (request.SituacaoOS is not null)
            {
                // Order status codes used throughout this query: 0 and 1 mean open, 9 means
                // closed, 7 means cancelled. Enum values not listed here add no condition.
                switch (request.SituacaoOS.Value)
                {
                    // Status 0 and 1 are both treated as open. The Dias CASE uses the same pair to
                    // decide whether an order counts its open days.
                    case OfiOrdemServicoRequest.EnumSituacaoOS.Aberta:
                        selFiltroLicencas.Add($" OS.SITUACAO_OS in (0,1) ");
                        break;
                    // Only status 9. An order in any other state that is not cancelled does not
                    // count as closed for this filter.
                    case OfiOrdemServicoRequest.EnumSituacaoOS.Encerrada:
                        selFiltroLicencas.Add($" OS.SITUACAO_OS = 9 ");
                        break;
                    // Only status 7. Choosing Cancelada therefore hides every order with status 0,
                    // 1 or 9.
                    case OfiOrdemServicoRequest.EnumSituacaoOS.Cancelada:
                        selFiltroLicencas.Add($" OS.SITUACAO_OS = 7 ");
                        break;
                }
            }

            // Entry status is stored as 'A' (open) or 'F' (closed). Other enum values add no
            // condition.
            if (request.SituacaoLanctos is not null)
            {
                // Entry status, separate from the order status above. The two can be combined: for
                // example, Aberta with Fechado keeps open orders whose entries are already closed.
                switch (request.SituacaoLanctos.Value)
                {
                    // Equality on 'A' leaves out rows with any other letter and rows where the
                    // entry status is null.
                    case OfiOrdemServicoRequest.EnumSituacaoLanctos.Aberto:
                        selFiltroLicencas.Add($" OS.SITUACAO_LANCAMENTO = 'A' ");
                        break;
                    case OfiOrdemServicoRequest.EnumSituacaoLanctos.Fechado:
                        selFiltroLicencas.Add($" OS.SITUACAO_LANCAMENTO = 'F' ");
                        break;
                }
            }

            // The condition is true both when TipoOS is null and when it is any type other than
            // Find. The second half of the OR repeats the null check the first half already
            // covers.
            if (request.TipoOS is null || (request.TipoOS is not null && request.TipoOS != OfiOrdemServicoRequest.EnumTipoOS.Todas))
            {
                // Also reached when TipoOS is null. In that case the type-specific blocks below
                // add nothing, so the only situation or date restriction from this area is the
                // broad OR block or the condition on orders not cancelled and not closed.
                if (request.SituacaoTipoOS is not null)
                {
                    // Fechada takes the closing-date path. Every other situation value takes the
                    // else branch, and no broad OR block is built for it even when both closing
                    // dates were sent.
                    if (request.SituacaoTipoOS.Value == OfiOrdemServicoRequest.EnumSituacaoTipoOS.Fechada)
                    {
                        // When the situation is Encerrada, the closing-date range must include
                        // both ends. With only one end given, no closing-date condition is added.
                        if (request.DataInicialEncerramentoTipoOS is not null && request.DataFinalEncerramentoTipoOS is not null)
                        {
                            // A row matches if any one of the five closing dates falls in the
                            // range. The same range is bound five times through the named
                            // parameters.
                            selFiltroLicencas.Add(@" (    OS.DTA_FIM_EXTERNO  between :DataInicialEncerramentoTipoOS and :DataFinalEncerramentoTipoOS
                                               OR OS.DTA_FIM_INTERNO  between :DataInicialEncerramentoTipoOS and :DataFinalEncerramentoTipoOS
                                               OR OS.DTA_FIM_GARANTIA between :DataInicialEncerramentoTipoOS and :DataFinalEncerramentoTipoOS
                                               OR OS.DTA_FIM_REVISAO  between :DataInicialEncerramentoTipoOS and :DataFinalEncerramentoTipoOS
                                               OR OS.DTA_ENCERRAMENTO between :DataInicialEncerramentoTipoOS and :DataFinalEncerramentoTipoOS
                                             ) ");
                            // Records that a closing-date range is already in place.
                            jaAdicionouFiltroDatasEncerramento = true;
                        }
                    }
                    else
                    {
                        // Any situation other than Encerrada keeps orders that are neither
                        // cancelled (7) nor closed (9).
                        selFiltroLicencas.Add(" OS.SITUACAO_OS not in (7, 9) ");
                    }
                }
                else if (request.DataInicialEncerramentoTipoOS is not null && request.DataFinalEncerramentoTipoOS is not null)
                {
                    // With no situation given, the same OR block is built from date literals
                    // produced for the current engine by DataPSql, not from bound parameters. Date
                    // only, no time part.
                    selFiltroLicencas.Add($@" (OS.DTA_FIM_EXTERNO     between {CNPUtils.DataPSql(request.DataInicialEncerramentoTipoOS.Value,BancoDeDados)} and {CNPUtils.DataPSql(request.DataFinalEncerramentoTipoOS.Value,BancoDeDados)} 
                                           OR OS.DTA_FIM_INTERNO  between {CNPUtils.DataPSql(request.DataInicialEncerramentoTipoOS.Value,BancoDeDados)} and {CNPUtils.DataPSql(request.DataFinalEncerramentoTipoOS.Value,BancoDeDados)} 
                                           OR OS.DTA_FIM_GARANTIA between {CNPUtils.DataPSql(request.DataInicialEncerramentoTipoOS.Value,BancoDeDados)} and {CNPUtils.DataPSql(request.DataFinalEncerramentoTipoOS.Value,BancoDeDados)} 
                                           OR OS.DTA_FIM_REVISAO  between {CNPUtils.DataPSql(request.DataInicialEncerramentoTipoOS.Value,BancoDeDados)} and {CNPUtils.DataPSql(request.DataFinalEncerramentoTipoOS.Value,BancoDeDados)} 
                                           OR OS.DTA_ENCERRAMENTO between {CNPUtils.DataPSql(request.DataInicialEncerramentoTipoOS.Value,BancoDeDados)} and {CNPUtils.DataPSql(request.DataFinalEncerramentoTipoOS.Value,BancoDeDados)} 
                                        ) ");
                    // Set in this branch too, so both ways of building the OR block, with bound
                    // parameters or with date literals, mark the range as applied.
                    jaAdicionouFiltroDatasEncerramento = true;
                }
            }

            // Per-type service status codes: 9 means closed, 1 and 8 mean open, and 0 appears only
            // in the select's mapping (as blank). Find never adds a type status condition.
            if (request.TipoOS is not null)
            {
                // With TipoOS Todas this whole block is passed over, so even a SituacaoTipoOS of
                // Fechada adds no status on any of the four service columns.
                if (request.TipoOS != OfiOrdemServicoRequest.EnumTipoOS.Todas)
                {
                    // With a situation, the status set narrows to closed (9) or open (1, 8).
                    // Without one, the else branch accepts all three non-zero codes.
                    if (request.SituacaoTipoOS is not null)
                    {
                        // Closed situation: the chosen service type must have status 9.
                        if (request.SituacaoTipoOS.Value == OfiOrdemServicoRequest.EnumSituacaoTipoOS.Fechada)
                        {
                            // Each service type has its own status column. Any TipoOS value other
                            // than these four adds nothing, and the closed situation then has no
                            // status condition at all.
                            switch (request.TipoOS.Value)
                            {
                                // Externa pairs with DTA_FIM_EXTERNO in the per-type date block
                                // further down. A closed external service can therefore be
                                // filtered here by status and there by its own closing date.
                                case OfiOrdemServicoRequest.EnumTipoOS.Externa:
                                    selFiltroLicencas.Add($" OS.SERVICO_EXTERNO = 9 ");
                                    break;
                                case OfiOrdemServicoRequest.EnumTipoOS.Interna:
                                    selFiltroLicencas.Add($" OS.SERVICO_INTERNO = 9 ");
                                    break;
                                // The warranty status column is the only one checked for Garantia.
                                // SERVICO_PMS_SCANIA, which the select uses for its own due date,
                                // is not filtered here.
                                case OfiOrdemServicoRequest.EnumTipoOS.Garantia:
                                    selFiltroLicencas.Add($" OS.SERVICO_GARANTIA = 9 ");
                                    break;
                                case OfiOrdemServicoRequest.EnumTipoOS.Revisao:
                                    selFiltroLicencas.Add($" OS.SERVICO_REVISAO = 9 ");
                                    break;
                            }
                        }
                        else
                        {
                            // Any other situation: the chosen service type must have status 1 or
                            // 8.
                            switch (request.TipoOS.Value)
                            {
                                // Status 1 and 8 both count as open, matching the select's
                                // per-type situation columns, which map both codes to 'A'.
                                case OfiOrdemServicoRequest.EnumTipoOS.Externa:
                                    selFiltroLicencas.Add($" OS.SERVICO_EXTERNO in (1,8) ");
                                    break;
                                case OfiOrdemServicoRequest.EnumTipoOS.Interna:
                                    selFiltroLicencas.Add($" OS.SERVICO_INTERNO in (1,8) ");
                                    break;
                                case OfiOrdemServicoRequest.EnumTipoOS.Garantia:
                                    selFiltroLicencas.Add($" OS.SERVICO_GARANTIA in (1,8) ");
                                    break;
                                case OfiOrdemServicoRequest.EnumTipoOS.Revisao:
                                    selFiltroLicencas.Add($" OS.SERVICO_REVISAO in (1,8) ");
                                    break;
                            }
                        }
                    }
                    else
                    {
                        // No situation given: status 1, 8 or 9 is accepted, which leaves out
                        // orders where that service type has status 0.
                        switch (request.TipoOS.Value)
                        {
                            // In effect, the chosen type only has to be in use on the order, at
                            // any stage. An order that does only internal work disappears when
                            // Externa is chosen.
                            case OfiOrdemServicoRequest.EnumTipoOS.Externa:
                                selFiltroLicencas.Add($" OS.SERVICO_EXTERNO in (1,8, 9) ");
                                break;
                            case OfiOrdemServicoRequest.EnumTipoOS.Interna:
                                selFiltroLicencas.Add($" OS.SERVICO_INTERNO in (1,8, 9) ");
                                break;
                            case OfiOrdemServicoRequest.EnumTipoOS.Garantia:
                                selFiltroLicencas.Add($" OS.SERVICO_GARANTIA in (1,8, 9) ");
                                break;
                            case OfiOrdemServicoRequest.EnumTipoOS.Revisao:
                                selFiltroLicencas.Add($" OS.SERVICO_REVISAO in (1,8, 9) ");
                                break;
                        }
                    }
                }
            }

            // Kept apart from the status block above, which skips Todas entirely. Only here does
            // Todas add anything, and only when both closing dates are present.
            if (request.TipoOS is not null)
            {
                // Find filters only on the general closing date, DTA_ENCERRAMENTO, and does not
                // use the per-type closing columns.
                if (request.TipoOS == OfiOrdemServicoRequest.EnumTipoOS.Todas)
                {
                    // Skipped when a closing-date block was already added, so the range is not
                    // applied twice.
                    if (request.DataInicialEncerramentoTipoOS is not null && request.DataFinalEncerramentoTipoOS is not null && !jaAdicionouFiltroDatasEncerramento)
                    {
                        // Date literals from DataPSql, so the range has no time part.
                        selFiltroLicencas.Add($"{" OS.DTA_ENCERRAMENTO between " + CNPUtils.DataPSql(request.DataInicialEncerramentoTipoOS.Value, BancoDeDados) + " and " + CNPUtils.DataPSql(request.DataFinalEncerramentoTipoOS.Value, BancoDeDados) + " "}");
                    }
                }
            }

            // Warranty status letters: 'A', 'R' and 'N', the initials of the enum members. Other enum values add
            // no condition.
            if (request.StatusGarantiaILS is not null)
            {
                // With no value, no warranty condition is added, so orders with a null or any
                // other WARRANTY_STATUS stay in the list.
                switch (request.StatusGarantiaILS.Value)
                {
                    case OfiOrdemServicoRequest.EnumStatusGarantiaILS.AguardandoRetorno:
                        selFiltroLicencas.Add($" OS.WARRANTY_STATUS = 'A' ");
                        break;
                    case OfiOrdemServicoRequest.EnumStatusGarantiaILS.RetornoRecebido:
                        selFiltroLicencas.Add($" OS.WARRANTY_STATUS = 'R' ");
                        break;
                    case OfiOrdemServicoRequest.EnumStatusGarantiaILS.NaoEnviado:
                        selFiltroLicencas.Add($" OS.WARRANTY_STATUS = 'N' ");
                        break;
                }
            }

            // Keeps orders that have error-status ('E') integration log entries for their company
            // and store.
            if (request.SomenteEnviosComErro is not null && request.SomenteEnviosComErro.Value == true)
            {
                // The log ID is built through SQLConcatCampos, which uses the concatenation syntax
                // of the current engine and joins "DN", the dealer number, "C" and the order
                // number. The first union branch also limits matches to the two warranty and claim
                // service names. The EXISTS is true if either branch returns a row.
                selFiltroLicencas.Add($@" exists (    select ILO.ID_SERVICO
                                               from VWB_PARAMETRO VPA
                                         inner join ILS_LOG ILO on (VPA.NUMERO_DN = ILO.NUMERO_DN)
                                         inner join ILS_COMANDO ICO on (ILO.ID_COMANDO = ICO.ID) 
                                              where  VPA.EMPRESA = OS.EMPRESA 
                                                and  VPA.REVENDA = OS.REVENDA
                                                and  ICO.STATUS = 'E'
                                                and  ILO.ID_DMS = {CNPUtils.SQLConcatCampos(BancoDeDados, "DN", "VPA.NUMERO_DN", "C", "OS.NRO_OS")}
                                                and (ILO.ID_SERVICO like 'WarrantyProcessing ->%' or ILO.ID_SERVICO = 'ClaimProcessing')
                                              union
                                             select ILO.ID_SERVICO
                                               from VWB_PARAMETRO VPA
                                         inner join ILS_LOG ILO on (VPA.NUMERO_DN = ILO.NUMERO_DN)
                                         inner join ILS_COMANDO ICO on (ILO.ID_COMANDO = ICO.ID)
                                              where VPA.EMPRESA = OS.EMPRESA
                                                and VPA.REVENDA = OS.REVENDA
                                                and ICO.STATUS = 'E'
                                                and ILO.ID_DMS = {CNPUtils.SQLConcatCampos(BancoDeDados, "DN", "VPA.NUMERO_DN", "C", "OS.NRO_OS")}
                                        )");
            }
            //Caso seja Passado a DataInicial e a DataFinal, filtra mostrando as Ordens de Serviço Abertas entre a DataInicial e a DataFinal.
            if (request.DataInicialAberturaOS is not null && request.DataFinalAberturaOS is not null)
            {
                // PrimeiraHora and UltimaHora widen the range to whole days. For example, 10 to 12
                // March covers 10 March 00:00 through the last moment of 12 March. DataHoraPSql is
                // used here because DTA_EMISSAO carries a time.
                selFiltroLicencas.Add($@" OS.DTA_EMISSAO between {CNPUtils.DataHoraPSql(request.DataInicialAberturaOS.Value.PrimeiraHora(), BancoDeDados)}
                                                    and {CNPUtils.DataHoraPSql(request.DataFinalAberturaOS.Value.UltimaHora(), BancoDeDados)}");
            }
            else if (request.DataInicialAberturaOS is not null)
            {
                // Only a start date: everything from the first moment of that day onward.
                selFiltroLicencas.Add($" OS.DTA_EMISSAO >= {CNPUtils.DataHoraPSql(request.DataInicialAberturaOS.Value.PrimeiraHora(), BancoDeDados)}");
            }
            else if (request.DataFinalAberturaOS is not null)
            {
                // Only an end date: everything up to the last moment of that day. Later in the
                // method, a missing end date is set to now; that happens after this point, so no
                // upper bound is added here.
                selFiltroLicencas.Add($" OS.DTA_EMISSAO <= {CNPUtils.DataHoraPSql(request.DataFinalAberturaOS.Value.UltimaHora(), BancoDeDados)}");
            }
            // Both ends are required; a lone start or end date adds no deductible-date condition.
            // The reversed-range check at the top has already rejected an end earlier than the
            // start, so the ends of this between are never reversed.
            if (request.DataInicialEncerramentoFranquia is not null && request.DataFinalEncerramentoFranquia is not null)
            {
                // Unlike the opening range, these values are not widened to whole days, so any
                // time part in the request values is used exactly as given.
                selFiltroLicencas.Add($@" OS.DTA_FIM_FRANQUIA between {CNPUtils.DataHoraPSql(request.DataInicialEncerramentoFranquia.Value, BancoDeDados)}
                                                         and {CNPUtils.DataHoraPSql(request.DataFinalEncerramentoFranquia.Value, BancoDeDados)}");
            }
            // Each deductible situation adds two conditions: a status set, and a deductible value
            // above zero. Orders with no deductible are therefore excluded whichever situation is
            // chosen.
            if (request.SituacaoFranquia is not null)
            {
                // Each case adds two list entries. Because all entries are joined with "and", the
                // pair acts as one condition. For example, Fechada keeps an order with
                // SITUACAO_FRANQUIA 8 and VAL_FRANQUIA 150, but drops the same order with
                // VAL_FRANQUIA 0 or with status 9.
                switch (request.SituacaoFranquia.Value)
                {
                    // Aberta accepts 1, 8 and 9, the widest of the three sets.
                    case OfiOrdemServicoRequest.EnumSituacaoFranquia.Aberta:
                        selFiltroLicencas.Add($" OS.SITUACAO_FRANQUIA in (1, 8, 9)");
                        selFiltroLicencas.Add($" OS.VAL_FRANQUIA > 0 ");
                        break;
                    case OfiOrdemServicoRequest.EnumSituacaoFranquia.Fechada:
                        selFiltroLicencas.Add($" OS.SITUACAO_FRANQUIA in (1, 8)");
                        selFiltroLicencas.Add($" OS.VAL_FRANQUIA > 0 ");
                        break;
                    // Cancelada accepts only 9, which is inside the Aberta set, so every order
                    // found with Cancelada is also found with Aberta.
                    case OfiOrdemServicoRequest.EnumSituacaoFranquia.Cancelada:
                        selFiltroLicencas.Add($" OS.SITUACAO_FRANQUIA in (9)");
                        selFiltroLicencas.Add($" OS.VAL_FRANQUIA > 0 ");
                        break;
                }
            }

            // Adds the closing date of the chosen service type on top of the broad OR block. When
            // both apply, that type's own date must fall in the range.
            if (request.DataInicialEncerramentoTipoOS is not null && request.DataFinalEncerramentoTipoOS is not null)
            {
                // A null TipoOS adds no per-type date. The broad OR block from earlier, when
                // present, is then the only closing-date restriction.
                if (request.TipoOS is not null)
                {
                    // With Todas the per-type date is skipped, so an order counts when
                    // DTA_ENCERRAMENTO alone is in range, whatever its four per-type dates are.
                    if (request.TipoOS != OfiOrdemServicoRequest.EnumTipoOS.Todas)
                    {
                        // Worked case: TipoOS Interna, SituacaoTipoOS Fechada, dates 1 to 31
                        // March. The earlier OR block keeps orders where any of the five closing
                        // dates is in March. This entry then also requires DTA_FIM_INTERNO in
                        // March, so an order closed internally in February but externally in March
                        // is dropped. With a non-Fechada situation no OR block exists, and this
                        // entry alone applies the range.
                        switch (request.TipoOS.Value)
                        {
                            // Each per-type column is one of the five in the broad OR block. When
                            // both conditions are present, this entry can only narrow the rows
                            // that block allows.
                            case OfiOrdemServicoRequest.EnumTipoOS.Externa:
                                selFiltroLicencas.Add($" OS.DTA_FIM_EXTERNO between {CNPUtils.DataPSql(request.DataInicialEncerramentoTipoOS.Value, BancoDeDados)} and {CNPUtils.DataPSql(request.DataFinalEncerramentoTipoOS.Value, BancoDeDados)}");
                                break;
                            case OfiOrdemServicoRequest.EnumTipoOS.Interna:
                                selFiltroLicencas.Add($" OS.DTA_FIM_INTERNO between {CNPUtils.DataPSql(request.DataInicialEncerramentoTipoOS.Value, BancoDeDados)} and {CNPUtils.DataPSql(request.DataFinalEncerramentoTipoOS.Value, BancoDeDados)}");
                                break;
                            case OfiOrdemServicoRequest.EnumTipoOS.Garantia:
                                selFiltroLicencas.Add($" OS.DTA_FIM_GARANTIA between {CNPUtils.DataPSql(request.DataInicialEncerramentoTipoOS.Value, BancoDeDados)} and {CNPUtils.DataPSql(request.DataFinalEncerramentoTipoOS.Value, BancoDeDados)}");
                                break;
                            case OfiOrdemServicoRequest.EnumTipoOS.Revisao:
                                selFiltroLicencas.Add($" OS.DTA_FIM_REVISAO between {CNPUtils.DataPSql(request.DataInicialEncerramentoTipoOS.Value, BancoDeDados)} and {CNPUtils.DataPSql(request.DataFinalEncerramentoTipoOS.Value, BancoDeDados)}");
                                break;
                        }
                    }
                }
            }

            // The current time is taken once, here in the application, and written into the SQL as
            // a literal. The result therefore depends on the application clock, not the database
            // clock.
            if (request.SomenteOSVencidas is not null && request.SomenteOSVencidas.Value == true)
            {
                // AND binds tighter than OR, so each pair of lines forms one group per service
                // type. An order is overdue when a service type is open (status 1), a due-day
                // count is configured for it (above 0), and emission date plus those days is
                // already past. For example, an order issued on 1 March with 10 days becomes
                // overdue after 11 March.
                selFiltroLicencas.Add($@" (     OS.SERVICO_EXTERNO = 1 and PAR.DIAS_VENCIMENTO_OS_E > 0 
                                   and OS.DTA_EMISSAO + PAR.DIAS_VENCIMENTO_OS_E < {CNPUtils.DataHoraPSql(DateTime.Now, BancoDeDados)}
                                   or OS.SERVICO_INTERNO = 1 and PAR.DIAS_VENCIMENTO_OS_I > 0
                                   and OS.DTA_EMISSAO + PAR.DIAS_VENCIMENTO_OS_I < {CNPUtils.DataHoraPSql(DateTime.Now, BancoDeDados)}
                                   or OS.SERVICO_GARANTIA = 1 and PAR.DIAS_VENCIMENTO_OS_G > 0
                                   and OS.DTA_EMISSAO + PAR.DIAS_VENCIMENTO_OS_G < {CNPUtils.DataHoraPSql(DateTime.Now, BancoDeDados)}
                                   or OS.SERVICO_REVISAO = 1 and PAR.DIAS_VENCIMENTO_OS_R > 0
                                   and OS.DTA_EMISSAO + PAR.DIAS_VENCIMENTO_OS_R < {CNPUtils.DataHoraPSql(DateTime.Now, BancoDeDados)}
                                 )");
            }

            // Keeps orders whose contact has at least one requested part with situation 4. The
            // match uses company, store and contact, not the order number.
            if (request.OSComPecasPendentes is not null && request.OSComPecasPendentes.Value == true)
            {
                selFiltroLicencas.Add($@" exists (select CONTATO from OFI_PECA_SOLICITADA 
                                         where EMPRESA = OS.EMPRESA
                                           and REVENDA = OS.REVENDA
                                           and CONTATO = OS.CONTATO
                                           and SITUACAO = 4
                                       ) ");
            }

            // VF comes from a LEFT JOIN. Filtering on VF.MARCA drops orders whose model has no
            // family, just as an inner join would.
            if (!string.IsNullOrEmpty(request.SelRegistroMarca))
                selFiltroLicencas.Add($" VF.MARCA in (:SelRegistroMarca)");

            // DB2 uses a different select without Cast. Every other engine gets the full select
            // below.
            if (BancoDeDados != "DB2")
            {
                // Both versions end in the middle of a CASE: the Dias expression is appended
                // afterwards and is different for each engine.
                selOficinaOS = $@"select OS.EMPRESA as CodigoEmpresa,
                                      OS.REVENDA as CodigoRevenda,
                                      OS.TEM_CONTRATO as PossuiContrato,
                                      OS.NRO_OS as NumeroOS,
                                      OS.DTA_EMISSAO as DataEmissao,
                                      coalesce(OS.DTA_HORA_ENCERRAMENTO, OS.DTA_ENCERRAMENTO) as DataEncerramento,
                                      OS.SITUACAO_OS as SituacaoOS,
                                      OS.SITUACAO_LANCAMENTO as SituacaoLancamento,
                                      OS.DTA_FIM_FRANQUIA as DataFinalFranquia,
                                      OS.KILOMETRAGEM as Kilometragem,
                                      OS.CONTATO as CodigoContato,
                                      ATENDE.PLACA as Placa,
                                      ATENDE.CHASSI as Chassi,
                                      ATENDE.CLIENTE_EMISSAO_NF as CodigoClienteEmissaoNF,
                                      ATENDE.SEGURADORA as CodigoSeguradora,
                                      ATENDE.CLIENTE_FATURAMENTO as CodigoClienteFaturamento,
                                      ATENDE.DEPARTAMENTO as CodigoDepartamento,
                                      ATENDE.POLITICA_PRECO as CodigoPoliticaPreco,
                                      CLIENTE.CLIENTE as CodigoCliente,
                                      ATENDE.CLIENTE_EMISSAO_NF_S as CodigoClienteEmissaoNFServicos,
                                      ATENDE.CLIENTE_FATURAMENTO_S as CodigoClienteFaturamentoServicos,
                                      CLIENTE.NOME as NomeCliente,
                                      case OS.SERVICO_EXTERNO
                                        when 0 then ''
                                        when 1 then 'A'
                                        when 8 then 'A'
                                        when 9 then 'F'
                                      end as SituacaoServicoExterno,
                                      OS.SERVICO_EXTERNO as ServicoExterno,
                                      OS.DTA_FIM_EXTERNO as DatafinalServicoExterno,
                                      case OS.SERVICO_INTERNO
                                        when 0 then ''
                                        when 1 then 'A'
                                        when 8 then 'A'
                                        when 9 then 'F'
                                      end as SituacaoServicoInterno,
                                      OS.SERVICO_INTERNO as ServicoInterno,
                                      OS.DTA_FIM_INTERNO as DatafinalServicoInterno,
                                      case OS.SERVICO_GARANTIA
                                        when 0 then ''
                                        when 1 then 'A'
                                        when 8 then 'A'
                                        when 9 then 'F'
                                      end as SituacaoServicoGarantia,
                                      OS.SERVICO_GARANTIA as ServicoGarantia,
                                      OS.DTA_FIM_GARANTIA as DatafinalServicoGarantia,
                                      case OS.SERVICO_REVISAO
                                        when 0 then ''
                                        when 1 then 'A'
                                        when 8 then 'A'
                                        when 9 then 'F'
                                      end as SituacaoServicoRevisao,
                                      OS.SERVICO_REVISAO as ServicoRevisao,
                                      OS.DTA_FIM_REVISAO as DataFinalServicoRevisao,
                                      OS.VAL_FRANQUIA as ValorFranquiaSeguro,
                                      OS.DESCONTO_FRANQUIA as ValorDescontoFranquiaSeguro,
                                      cast((coalesce(OS.VAL_FRANQUIA,0) - coalesce(OS.DESCONTO_FRANQUIA,0)) as Numeric(17,2)) as ValorFranquiaSeguroComDesconto,
                                      ((select coalesce(sum(Cast((POS.QUANTIDADE * POS.VAL_UNITARIO) as Numeric(17,2)) - (coalesce(POS.VAL_DESCONTO, 0)) + coalesce(POS.VAL_DESCONTO_FRANQUIA, 0)),0)
                                          from OFI_PECA_OS POS,
                                               OFI_TIPO_SERVICO TS
                                         where POS.EMPRESA = OS.EMPRESA
                                           and POS.REVENDA = OS.REVENDA
                                           and POS.NRO_OS = OS.NRO_OS
                                           and TS.EMPRESA = POS.EMPRESA
                                           and TS.REVENDA = POS.REVENDA
                                           and TS.TIPO_SERVICO = POS.TIPO_SERVICO
                                           and TS.TIPO_SERVICO_OS = 'E'
                                       ) +
                                       (select coalesce(sum(Cast((SOS.QUANTIDADE * SOS.VAL_SERVICO) as Numeric(17,2)) - (coalesce(SOS.VAL_DESCONTO, 0)) + coalesce(SOS.VAL_DESCONTO_FRANQUIA, 0)),0)
                                          from OFI_SERVICO_OS SOS,
                                               OFI_TIPO_SERVICO TS
                                         where SOS.EMPRESA = OS.EMPRESA
                                           and SOS.REVENDA = OS.REVENDA
                                           and SOS.NRO_OS = OS.NRO_OS
                                           and TS.EMPRESA = SOS.EMPRESA
                                           and TS.REVENDA = SOS.REVENDA
                                           and TS.TIPO_SERVICO = SOS.TIPO_SERVICO
                                           and TS.TIPO_SERVICO_OS = 'E'
                                       )
                                      ) as ValorExterno,
                                      (select coalesce(sum(Cast((POS.QUANTIDADE * POS.VAL_UNITARIO) as Numeric(17,2)) - (coalesce(POS.VAL_DESCONTO, 0)) + coalesce(POS.VAL_DESCONTO_FRANQUIA, 0)),0)
                                         from OFI_PECA_OS POS,
                                              OFI_TIPO_SERVICO TS
                                        where POS.EMPRESA = OS.EMPRESA
                                          and POS.REVENDA = OS.REVENDA
                                          and POS.NRO_OS = OS.NRO_OS
                                          and TS.EMPRESA = POS.EMPRESA
                                          and TS.REVENDA = POS.REVENDA
                                          and TS.TIPO_SERVICO = POS.TIPO_SERVICO
                                          and TS.TIPO_SERVICO_OS = 'E'
                                      ) as ValorExternoPecas,
                                      (select coalesce(sum(Cast((SOS.QUANTIDADE * SOS.VAL_SERVICO) as Numeric(17,2)) - (coalesce(SOS.VAL_DESCONTO, 0)) + coalesce(SOS.VAL_DESCONTO_FRANQUIA, 0)),0)
                                         from OFI_SERVICO_OS SOS,
                                              OFI_TIPO_SERVICO TS
                                        where SOS.EMPRESA = OS.EMPRESA
                                          and SOS.REVENDA = OS.REVENDA
                                          and SOS.NRO_OS = OS.NRO_OS
                                          and TS.EMPRESA = SOS.EMPRESA
                                          and TS.REVENDA = SOS.REVENDA
                                          and TS.TIPO_SERVICO = SOS.TIPO_SERVICO
                                          and TS.TIPO_SERVICO_OS = 'E'
                                      ) as ValorExternoServicos,
                                      ((select coalesce(sum(Cast((POS.QUANTIDADE * POS.VAL_UNITARIO) as Numeric(17,2)) - (coalesce(POS.VAL_DESCONTO, 0)) + coalesce(POS.VAL_DESCONTO_FRANQUIA, 0)),0)
                                          from OFI_PECA_OS POS,
                                               OFI_TIPO_SERVICO TS
                                         where POS.EMPRESA = OS.EMPRESA
                                           and POS.REVENDA = OS.REVENDA
                                           and POS.NRO_OS = OS.NRO_OS
                                          and TS.EMPRESA = POS.EMPRESA
                                          and TS.REVENDA = POS.REVENDA
                                          and TS.TIPO_SERVICO = POS.TIPO_SERVICO
                                          and TS.TIPO_SERVICO_OS = 'I'
                                       ) +
                                       (select coalesce(sum(Cast((SOS.QUANTIDADE * SOS.VAL_SERVICO) as Numeric(17,2)) - (coalesce(SOS.VAL_DESCONTO, 0)) + coalesce(SOS.VAL_DESCONTO_FRANQUIA, 0)),0)
                                          from OFI_SERVICO_OS SOS,
                                               OFI_TIPO_SERVICO TS
                                         where SOS.EMPRESA = OS.EMPRESA
                                           and SOS.REVENDA = OS.REVENDA
                                           and SOS.NRO_OS = OS.NRO_OS
                                           and TS.EMPRESA = SOS.EMPRESA
                                           and TS.REVENDA = SOS.REVENDA
                                           and TS.TIPO_SERVICO = SOS.TIPO_SERVICO
                                           and TS.TIPO_SERVICO_OS = 'I'
                                       )
                                      ) as ValorInterno,
                                      (select coalesce(sum(Cast((POS.QUANTIDADE * POS.VAL_UNITARIO) as Numeric(17,2)) - (coalesce(POS.VAL_DESCONTO, 0)) + coalesce(POS.VAL_DESCONTO_FRANQUIA, 0)),0)
                                         from OFI_PECA_OS POS,
                                              OFI_TIPO_SERVICO TS
                                        where POS.EMPRESA = OS.EMPRESA
                                          and POS.REVENDA = OS.REVENDA
                                          and POS.NRO_OS = OS.NRO_OS
                                          and TS.EMPRESA = POS.EMPRESA
                                          and TS.REVENDA = POS.REVENDA
                                          and TS.TIPO_SERVICO = POS.TIPO_SERVICO
                                          and TS.TIPO_SERVICO_OS = 'I'
                                      ) as ValorInternoPecas,
                                      (select coalesce(sum(Cast((SOS.QUANTIDADE * SOS.VAL_SERVICO) as Numeric(17,2)) - (coalesce(SOS.VAL_DESCONTO, 0)) + coalesce(SOS.VAL_DESCONTO_FRANQUIA, 0)),0)
                                         from OFI_SERVICO_OS SOS,
                                              OFI_TIPO_SERVICO TS
                                        where SOS.EMPRESA = OS.EMPRESA
                                          and SOS.REVENDA = OS.REVENDA
                                          and SOS.NRO_OS = OS.NRO_OS
                                          and TS.EMPRESA = SOS.EMPRESA
                                          and TS.REVENDA = SOS.REVENDA
                                          and TS.TIPO_SERVICO = SOS.TIPO_SERVICO
                                          and TS.TIPO_SERVICO_OS = 'I'
                                      ) as ValorInternoServicos,
                                      ((select coalesce(sum(Cast((POS.QUANTIDADE * POS.VAL_UNITARIO) as Numeric(17,2)) - (coalesce(POS.VAL_DESCONTO, 0)) + coalesce(POS.VAL_DESCONTO_FRANQUIA, 0)),0)
                                          from OFI_PECA_OS POS,
                                               OFI_TIPO_SERVICO TS
                                         where POS.EMPRESA = OS.EMPRESA
                                           and POS.REVENDA = OS.REVENDA
                                           and POS.NRO_OS = OS.NRO_OS
                                           and TS.EMPRESA = POS.EMPRESA
                                           and TS.REVENDA = POS.REVENDA
                                           and TS.TIPO_SERVICO = POS.TIPO_SERVICO
                                           and TS.TIPO_SERVICO_OS = 'R'
                                       ) +
                                      (select coalesce(sum(Cast((SOS.QUANTIDADE * SOS.VAL_SERVICO) as Numeric(17,2)) - (coalesce(SOS.VAL_DESCONTO, 0)) + coalesce(SOS.VAL_DESCONTO_FRANQUIA, 0)),0)
                                         from OFI_SERVICO_OS SOS,
                                              OFI_TIPO_SERVICO TS
                                        where SOS.EMPRESA = OS.EMPRESA
                                          and SOS.REVENDA = OS.REVENDA
                                          and SOS.NRO_OS = OS.NRO_OS
                                          and TS.EMPRESA = SOS.EMPRESA
                                          and TS.REVENDA = SOS.REVENDA
                                          and TS.TIPO_SERVICO = SOS.TIPO_SERVICO
                                          and TS.TIPO_SERVICO_OS = 'R'
                                       )
                                      ) as ValorRevisao,
                                      (select coalesce(sum(Cast((POS.QUANTIDADE * POS.VAL_UNITARIO) as Numeric(17,2)) - (coalesce(POS.VAL_DESCONTO, 0)) + coalesce(POS.VAL_DESCONTO_FRANQUIA, 0)),0)
                                         from OFI_PECA_OS POS,
                                              OFI_TIPO_SERVICO TS
                                        where POS.EMPRESA = OS.EMPRESA
                                          and POS.REVENDA = OS.REVENDA
                                          and POS.NRO_OS = OS.NRO_OS
                                          and TS.EMPRESA = POS.EMPRESA
                                          and TS.REVENDA = POS.REVENDA
                                          and TS.TIPO_SERVICO = POS.TIPO_SERVICO
                                          and TS.TIPO_SERVICO_OS = 'R'
                                      ) as ValorRevisaoPecas,
                                      (select coalesce(sum(Cast((SOS.QUANTIDADE * SOS.VAL_SERVICO) as Numeric(17,2)) - (coalesce(SOS.VAL_DESCONTO, 0)) + coalesce(SOS.VAL_DESCONTO_FRANQUIA, 0)),0)
                                         from OFI_SERVICO_OS SOS,
                                              OFI_TIPO_SERVICO TS
                                        where SOS.EMPRESA = OS.EMPRESA
                                          and SOS.REVENDA = OS.REVENDA
                                          and SOS.NRO_OS = OS.NRO_OS
                                          and TS.EMPRESA = SOS.EMPRESA
                                          and TS.REVENDA = SOS.REVENDA
                                          and TS.TIPO_SERVICO = SOS.TIPO_SERVICO
                                          and TS.TIPO_SERVICO_OS = 'R'
                                      ) as ValorRevisaoServicos,
                                      ((select coalesce(sum(Cast((POS.QUANTIDADE * POS.VAL_UNITARIO) as Numeric(17,2)) - (coalesce(POS.VAL_DESCONTO, 0)) + coalesce(POS.VAL_DESCONTO_FRANQUIA, 0)),0)
                                          from OFI_PECA_OS POS,
                                               OFI_TIPO_SERVICO TS
                                         where POS.EMPRESA = OS.EMPRESA
                                           and POS.REVENDA = OS.REVENDA
                                           and POS.NRO_OS = OS.NRO_OS
                                           and TS.EMPRESA = POS.EMPRESA
                                           and TS.REVENDA = POS.REVENDA
                                           and TS.TIPO_SERVICO = POS.TIPO_SERVICO
                                           and TS.TIPO_SERVICO_OS = 'G'
                                       ) +
                                       (select coalesce(sum(Cast((SOS.QUANTIDADE * SOS.VAL_SERVICO) as Numeric(17,2)) - (coalesce(SOS.VAL_DESCONTO, 0)) + coalesce(SOS.VAL_DESCONTO_FRANQUIA, 0)),0)
                                          from OFI_SERVICO_OS SOS,
                                               OFI_TIPO_SERVICO TS
                                         where SOS.EMPRESA = OS.EMPRESA
                                           and SOS.REVENDA = OS.REVENDA
                                           and SOS.NRO_OS = OS.NRO_OS
                                           and TS.EMPRESA = SOS.EMPRESA
                                           and TS.REVENDA = SOS.REVENDA
                                           and TS.TIPO_SERVICO = SOS.TIPO_SERVICO
                                           and TS.TIPO_SERVICO_OS = 'G'
                                       )
                                      ) as ValorGarantia,
                                      (select coalesce(sum(Cast((POS.QUANTIDADE * POS.VAL_UNITARIO) as Numeric(17,2)) - (coalesce(POS.VAL_DESCONTO, 0)) + coalesce(POS.VAL_DESCONTO_FRANQUIA, 0)),0)
                                         from OFI_PECA_OS POS,
                                              OFI_TIPO_SERVICO TS
                                        where POS.EMPRESA = OS.EMPRESA
                                        and POS.REVENDA = OS.REVENDA
                                        and POS.NRO_OS = OS.NRO_OS
                                        and TS.EMPRESA = POS.EMPRESA
                                        and TS.REVENDA = POS.REVENDA
                                        and TS.TIPO_SERVICO = POS.TIPO_SERVICO
                                        and TS.TIPO_SERVICO_OS = 'G'
                                      ) as ValorGarantiaPecas,
                                      (select coalesce(sum(Cast((SOS.QUANTIDADE * SOS.VAL_SERVICO) as Numeric(17,2)) - (coalesce(SOS.VAL_DESCONTO, 0)) + coalesce(SOS.VAL_DESCONTO_FRANQUIA, 0)),0)
                                         from OFI_SERVICO_OS SOS,
                                              OFI_TIPO_SERVICO TS
                                        where SOS.EMPRESA = OS.EMPRESA
                                          and SOS.REVENDA = OS.REVENDA
                                          and SOS.NRO_OS = OS.NRO_OS
                                          and TS.EMPRESA = SOS.EMPRESA
                                          and TS.REVENDA = SOS.REVENDA
                                          and TS.TIPO_SERVICO = SOS.TIPO_SERVICO
                                          and TS.TIPO_SERVICO_OS = 'G'
                                      ) as ValorGarantiaServicos,
                                      (select sum(Cast((QUANTIDADE * VAL_UNITARIO) as Numeric(17,2)) - (coalesce(VAL_DESCONTO, 0)) + coalesce(VAL_DESCONTO_FRANQUIA, 0))
                                         from OFI_PECA_OS
                                        where EMPRESA = OS.EMPRESA
                                          and REVENDA = OS.REVENDA
                                          and NRO_OS = OS.NRO_OS
                                      ) as ValorTotalPecas,
                                      (select sum(Cast((QUANTIDADE * VAL_SERVICO) as Numeric(17,2)) - (coalesce(VAL_DESCONTO, 0)) + coalesce(VAL_DESCONTO_FRANQUIA, 0))
                                         from OFI_SERVICO_OS
                                        where EMPRESA = OS.EMPRESA
                                          and REVENDA = OS.REVENDA
                                          and NRO_OS = OS.NRO_OS
                                      ) as ValorTotalServicos,
                                      ((select coalesce(sum(Cast((QUANTIDADE * VAL_UNITARIO) as Numeric(17,2)) - (coalesce(VAL_DESCONTO, 0)) + coalesce(VAL_DESCONTO_FRANQUIA, 0)),0)
                                          from OFI_PECA_OS
                                         where EMPRESA = OS.EMPRESA
                                           and REVENDA = OS.REVENDA
                                           and NRO_OS = OS.NRO_OS
                                       ) +
                                       (select coalesce(sum(Cast((QUANTIDADE * VAL_SERVICO) as Numeric(17,2)) - (coalesce(VAL_DESCONTO, 0)) + coalesce(VAL_DESCONTO_FRANQUIA, 0)),0)
                                          from OFI_SERVICO_OS
                                         where EMPRESA = OS.EMPRESA
                                          and REVENDA = OS.REVENDA
                                          and NRO_OS = OS.NRO_OS
                                       )
                                      ) as SubTotal,
                                      ((select coalesce(sum(Cast((QUANTIDADE * VAL_UNITARIO) as Numeric(17,2)) - (coalesce(VAL_DESCONTO, 0))),0)
                                          from OFI_PECA_OS
                                         where EMPRESA = OS.EMPRESA
                                           and REVENDA = OS.REVENDA
                                           and NRO_OS = OS.NRO_OS
                                       ) +
                                       (select coalesce(sum(Cast((QUANTIDADE * VAL_SERVICO) as Numeric(17,2)) - (coalesce(VAL_DESCONTO, 0))),0)
                                          from OFI_SERVICO_OS
                                         where EMPRESA = OS.EMPRESA
                                           and REVENDA = OS.REVENDA
                                           and NRO_OS = OS.NRO_OS
                                       )
                                      ) as TotalLiquido,
                                      ((
		                                select
			                                coalesce(sum(Cast((POS.QUANTIDADE * POS.VAL_UNITARIO) as Numeric(17, 2)) - (coalesce(POS.VAL_DESCONTO, 0)) + coalesce(POS.VAL_DESCONTO_FRANQUIA, 0)),
			                                0)
		                                from
			                                OFI_ORDEM_SERVICO OOS,
			                                OFI_PECA_OS POS,
			                                OFI_TIPO_SERVICO TS
		                                where
			                                OOS.EMPRESA = OS.EMPRESA
			                                and OOS.REVENDA = OS.REVENDA
			                                and OOS.NRO_OS = OS.NRO_OS
			                                and POS.EMPRESA = OS.EMPRESA
			                                and POS.REVENDA = OS.REVENDA
			                                and POS.NRO_OS = OS.NRO_OS
			                                and TS.EMPRESA = POS.EMPRESA
			                                and TS.REVENDA = POS.REVENDA
			                                and TS.TIPO_SERVICO = POS.TIPO_SERVICO
			                                and TS.TIPO_SERVICO_OS = 'E'
			                                and OOS.SERVICO_EXTERNO IN (1, 8)
                                       ) +
                                       (
		                                select
			                                coalesce(sum(Cast((SOS.QUANTIDADE * SOS.VAL_SERVICO) as Numeric(17, 2)) - (coalesce(SOS.VAL_DESCONTO, 0)) + coalesce(SOS.VAL_DESCONTO_FRANQUIA, 0)),
			                                0)
		                                from
			                                OFI_ORDEM_SERVICO OOS,
			                                OFI_SERVICO_OS SOS,
			                                OFI_TIPO_SERVICO TS
		                                where
			                                OOS.EMPRESA = OS.EMPRESA
			                                and OOS.REVENDA = OS.REVENDA
			                                and OOS.NRO_OS = OS.NRO_OS
			                                and SOS.EMPRESA = OOS.EMPRESA
			                                and SOS.REVENDA = OOS.REVENDA
			                                and SOS.NRO_OS = OOS.NRO_OS
			                                and TS.EMPRESA = SOS.EMPRESA
			                                and TS.REVENDA = SOS.REVENDA
			                                and TS.TIPO_SERVICO = SOS.TIPO_SERVICO
			                                and TS.TIPO_SERVICO_OS = 'E'
			                                and OOS.SERVICO_EXTERNO IN (1, 8))) as ValorExternoAberto,
			                                ((
		                                select
			                                coalesce(sum(Cast((POS.QUANTIDADE * POS.VAL_UNITARIO) as Numeric(17, 2)) - (coalesce(POS.VAL_DESCONTO, 0)) + coalesce(POS.VAL_DESCONTO_FRANQUIA, 0)),
			                                0)
		                                from
			                                OFI_ORDEM_SERVICO OOS,
			                                OFI_PECA_OS POS,
			                                OFI_TIPO_SERVICO TS
		                                where
			                                OOS.EMPRESA = OS.EMPRESA
			                                and OOS.REVENDA = OS.REVENDA
			                                and OOS.NRO_OS = OS.NRO_OS
			                                and POS.EMPRESA = OS.EMPRESA
			                                and POS.REVENDA = OS.REVENDA
			                                and POS.NRO_OS = OS.NRO_OS
			                                and TS.EMPRESA = POS.EMPRESA
			                                and TS.REVENDA = POS.REVENDA
			                                and TS.TIPO_SERVICO = POS.TIPO_SERVICO
			                                and TS.TIPO_SERVICO_OS = 'E'
			                                and OOS.SERVICO_EXTERNO IN (9)
                                       ) +
                                       (
		                                select
			                                coalesce(sum(Cast((SOS.QUANTIDADE * SOS.VAL_SERVICO) as Numeric(17, 2)) - (coalesce(SOS.VAL_DESCONTO, 0)) + coalesce(SOS.VAL_DESCONTO_FRANQUIA, 0)),
			                                0)
		                                from
			                                OFI_ORDEM_SERVICO OOS,
			                                OFI_SERVICO_OS SOS,
			                                OFI_TIPO_SERVICO TS
		                                where
			                                OOS.EMPRESA = OS.EMPRESA
			                                and OOS.REVENDA = OS.REVENDA
			                                and OOS.NRO_OS = OS.NRO_OS
			                                and SOS.EMPRESA = OOS.EMPRESA
			                                and SOS.REVENDA = OOS.REVENDA
			                                and SOS.NRO_OS = OOS.NRO_OS
			                                and TS.EMPRESA = SOS.EMPRESA
			                                and TS.REVENDA = SOS.REVENDA
			                                and TS.TIPO_SERVICO = SOS.TIPO_SERVICO
			                                and TS.TIPO_SERVICO_OS = 'E'
			                                and OOS.SERVICO_EXTERNO IN (9))) as ValorExternoFaturado,
			
			
			
			                                ((
		                                select
			                                coalesce(sum(Cast((POS.QUANTIDADE * POS.VAL_UNITARIO) as Numeric(17, 2)) - (coalesce(POS.VAL_DESCONTO, 0)) + coalesce(POS.VAL_DESCONTO_FRANQUIA, 0)),
			                                0)
		                                from
			                                OFI_ORDEM_SERVICO OOS,
			                                OFI_PECA_OS POS,
			                                OFI_TIPO_SERVICO TS
		                                where
			                                OOS.EMPRESA = OS.EMPRESA
			                                and OOS.REVENDA = OS.REVENDA
			                                and OOS.NRO_OS = OS.NRO_OS
			                                and POS.EMPRESA = OS.EMPRESA
			                                and POS.REVENDA = OS.REVENDA
			                                and POS.NRO_OS = OS.NRO_OS
			                                and TS.EMPRESA = POS.EMPRESA
			                                and TS.REVENDA = POS.REVENDA
			                                and TS.TIPO_SERVICO = POS.TIPO_SERVICO
			                                and TS.TIPO_SERVICO_OS = 'I'
			                                and OOS.SERVICO_INTERNO IN (1, 8)
                                       ) +
                                       (
		                                select
			                                coalesce(sum(Cast((SOS.QUANTIDADE * SOS.VAL_SERVICO) as Numeric(17, 2)) - (coalesce(SOS.VAL_DESCONTO, 0)) + coalesce(SOS.VAL_DESCONTO_FRANQUIA, 0)),
			                                0)
		                                from
			                                OFI_ORDEM_SERVICO OOS,
			                                OFI_SERVICO_OS SOS,
			                                OFI_TIPO_SERVICO TS
		                                where
			                                OOS.EMPRESA = OS.EMPRESA
			                                and OOS.REVENDA = OS.REVENDA
			                                and OOS.NRO_OS = OS.NRO_OS
			                                and SOS.EMPRESA = OOS.EMPRESA
			                                and SOS.REVENDA = OOS.REVENDA
			                                and SOS.NRO_OS = OOS.NRO_OS
			                                and TS.EMPRESA = SOS.EMPRESA
			                                and TS.REVENDA = SOS.REVENDA
			                                and TS.TIPO_SERVICO = SOS.TIPO_SERVICO
			                                and TS.TIPO_SERVICO_OS = 'I'
			                                and OOS.SERVICO_INTERNO IN (1, 8))) as ValorInternoAberto,
			                                ((
		                                select
			                                coalesce(sum(Cast((POS.QUANTIDADE * POS.VAL_UNITARIO) as Numeric(17, 2)) - (coalesce(POS.VAL_DESCONTO, 0)) + coalesce(POS.VAL_DESCONTO_FRANQUIA, 0)),
			                                0)
		                                from
			                                OFI_ORDEM_SERVICO OOS,
			                                OFI_PECA_OS POS,
			                                OFI_TIPO_SERVICO TS
		                                where
			                                OOS.EMPRESA = OS.EMPRESA
			                                and OOS.REVENDA = OS.REVENDA
			                                and OOS.NRO_OS = OS.NRO_OS
			                                and POS.EMPRESA = OS.EMPRESA
			                                and POS.REVENDA = OS.REVENDA
			                                and POS.NRO_OS = OS.NRO_OS
			                                and TS.EMPRESA = POS.EMPRESA
			                                and TS.REVENDA = POS.REVENDA
			                                and TS.TIPO_SERVICO = POS.TIPO_SERVICO
			                                and TS.TIPO_SERVICO_OS = 'I'
			                                and OOS.SERVICO_INTERNO IN (9)
                                       ) +
                                       (
		                                select
			                                coalesce(sum(Cast((SOS.QUANTIDADE * SOS.VAL_SERVICO) as Numeric(17, 2)) - (coalesce(SOS.VAL_DESCONTO, 0)) + coalesce(SOS.VAL_DESCONTO_FRANQUIA, 0)),
			                                0)
		                                from
			                                OFI_ORDEM_SERVICO OOS,
			                                OFI_SERVICO_OS SOS,
			                                OFI_TIPO_SERVICO TS
		                                where
			                                OOS.EMPRESA = OS.EMPRESA
			                                and OOS.REVENDA = OS.REVENDA
			                                and OOS.NRO_OS = OS.NRO_OS
			                                and SOS.EMPRESA = OOS.EMPRESA
			                                and SOS.REVENDA = OOS.REVENDA
			                                and SOS.NRO_OS = OOS.NRO_OS
			                                and TS.EMPRESA = SOS.EMPRESA
			                                and TS.REVENDA = SOS.REVENDA
			                                and TS.TIPO_SERVICO = SOS.TIPO_SERVICO
			                                and TS.TIPO_SERVICO_OS = 'I'
			                                and OOS.SERVICO_INTERNO IN (9))) as ValorInternoFaturado,
			
				
			                                ((
		                                select
			                                coalesce(sum(Cast((POS.QUANTIDADE * POS.VAL_UNITARIO) as Numeric(17, 2)) - (coalesce(POS.VAL_DESCONTO, 0)) + coalesce(POS.VAL_DESCONTO_FRANQUIA, 0)),
			                                0)
		                                from
			                                OFI_ORDEM_SERVICO OOS,
			                                OFI_PECA_OS POS,
			                                OFI_TIPO_SERVICO TS
		                                where
			                                OOS.EMPRESA = OS.EMPRESA
			                                and OOS.REVENDA = OS.REVENDA
			                                and OOS.NRO_OS = OS.NRO_OS
			                                and POS.EMPRESA = OS.EMPRESA
			                                and POS.REVENDA = OS.REVENDA
			                                and POS.NRO_OS = OS.NRO_OS
			                                and TS.EMPRESA = POS.EMPRESA
			                                and TS.REVENDA = POS.REVENDA
			                                and TS.TIPO_SERVICO = POS.TIPO_SERVICO
			                                and TS.TIPO_SERVICO_OS = 'G'
			                                and OOS.SERVICO_GARANTIA IN (1, 8)
                                       ) +
                                       (
		                                select
			                                coalesce(sum(Cast((SOS.QUANTIDADE * SOS.VAL_SERVICO) as Numeric(17, 2)) - (coalesce(SOS.VAL_DESCONTO, 0)) + coalesce(SOS.VAL_DESCONTO_FRANQUIA, 0)),
			                                0)
		                                from
			                                OFI_ORDEM_SERVICO OOS,
			                                OFI_SERVICO_OS SOS,
			                                OFI_TIPO_SERVICO TS
		                                where
			                                OOS.EMPRESA = OS.EMPRESA
			                                and OOS.REVENDA = OS.REVENDA
			                                and OOS.NRO_OS = OS.NRO_OS
			                                and SOS.EMPRESA = OOS.EMPRESA
			                                and SOS.REVENDA = OOS.REVENDA
			                                and SOS.NRO_OS = OOS.NRO_OS
			                                and TS.EMPRESA = SOS.EMPRESA
			                                and TS.REVENDA = SOS.REVENDA
			                                and TS.TIPO_SERVICO = SOS.TIPO_SERVICO
			                                and TS.TIPO_SERVICO_OS = 'G'
			                                and OOS.SERVICO_GARANTIA IN (1, 8))) as ValorGarantiaAberto,
			                                ((
		                                select
			                                coalesce(sum(Cast((POS.QUANTIDADE * POS.VAL_UNITARIO) as Numeric(17, 2)) - (coalesce(POS.VAL_DESCONTO, 0)) + coalesce(POS.VAL_DESCONTO_FRANQUIA, 0)),
			                                0)
		                                from
			                                OFI_ORDEM_SERVICO OOS,
			                                OFI_PECA_OS POS,
			                                OFI_TIPO_SERVICO TS
		                                where
			                                OOS.EMPRESA = OS.EMPRESA
			                                and OOS.REVENDA = OS.REVENDA
			                                and OOS.NRO_OS = OS.NRO_OS
			                                and POS.EMPRESA = OS.EMPRESA
			                                and POS.REVENDA = OS.REVENDA
			                                and POS.NRO_OS = OS.NRO_OS
			                                and TS.EMPRESA = POS.EMPRESA
			                                and TS.REVENDA = POS.REVENDA
			                                and TS.TIPO_SERVICO = POS.TIPO_SERVICO
			                                and TS.TIPO_SERVICO_OS = 'G'
			                                and OOS.SERVICO_GARANTIA IN (9)
                                       ) +
                                       (
		                                select
			                                coalesce(sum(Cast((SOS.QUANTIDADE * SOS.VAL_SERVICO) as Numeric(17, 2)) - (coalesce(SOS.VAL_DESCONTO, 0)) + coalesce(SOS.VAL_DESCONTO_FRANQUIA, 0)),
			                                0)
		                                from
			                                OFI_ORDEM_SERVICO OOS,
			                                OFI_SERVICO_OS SOS,
			                                OFI_TIPO_SERVICO TS
		                                where
			                                OOS.EMPRESA = OS.EMPRESA
			                                and OOS.REVENDA = OS.REVENDA
			                                and OOS.NRO_OS = OS.NRO_OS
			                                and SOS.EMPRESA = OOS.EMPRESA
			                                and SOS.REVENDA = OOS.REVENDA
			                                and SOS.NRO_OS = OOS.NRO_OS
			                                and TS.EMPRESA = SOS.EMPRESA
			                                and TS.REVENDA = SOS.REVENDA
			                                and TS.TIPO_SERVICO = SOS.TIPO_SERVICO
			                                and TS.TIPO_SERVICO_OS = 'G'
			                                and OOS.SERVICO_GARANTIA IN (9))) as ValorGarantiaFaturado,
			
						
			                                ((
		                                select
			                                coalesce(sum(Cast((POS.QUANTIDADE * POS.VAL_UNITARIO) as Numeric(17, 2)) - (coalesce(POS.VAL_DESCONTO, 0)) + coalesce(POS.VAL_DESCONTO_FRANQUIA, 0)),
			                                0)
		                                from
			                                OFI_ORDEM_SERVICO OOS,
			                                OFI_PECA_OS POS,
			                                OFI_TIPO_SERVICO TS
		                                where
			                                OOS.EMPRESA = OS.EMPRESA
			                                and OOS.REVENDA = OS.REVENDA
			                                and OOS.NRO_OS = OS.NRO_OS
			                                and POS.EMPRESA = OS.EMPRESA
			                                and POS.REVENDA = OS.REVENDA
			                                and POS.NRO_OS = OS.NRO_OS
			                                and TS.EMPRESA = POS.EMPRESA
			                                and TS.REVENDA = POS.REVENDA
			                                and TS.TIPO_SERVICO = POS.TIPO_SERVICO
			                                and TS.TIPO_SERVICO_OS = 'R'
			                                and OOS.SERVICO_REVISAO IN (1, 8)
                                       ) +
                                       (
		                                select
			                                coalesce(sum(Cast((SOS.QUANTIDADE * SOS.VAL_SERVICO) as Numeric(17, 2)) - (coalesce(SOS.VAL_DESCONTO, 0)) + coalesce(SOS.VAL_DESCONTO_FRANQUIA, 0)),
			                                0)
		                                from
			                                OFI_ORDEM_SERVICO OOS,
			                                OFI_SERVICO_OS SOS,
			                                OFI_TIPO_SERVICO TS
		                                where
			                                OOS.EMPRESA = OS.EMPRESA
			                                and OOS.REVENDA = OS.REVENDA
			                                and OOS.NRO_OS = OS.NRO_OS
			                                and SOS.EMPRESA = OOS.EMPRESA
			                                and SOS.REVENDA = OOS.REVENDA
			                                and SOS.NRO_OS = OOS.NRO_OS
			                                and TS.EMPRESA = SOS.EMPRESA
			                                and TS.REVENDA = SOS.REVENDA
			                                and TS.TIPO_SERVICO = SOS.TIPO_SERVICO
			                                and TS.TIPO_SERVICO_OS = 'R'
			                                and OOS.SERVICO_REVISAO IN (1, 8))) as ValorRevisaoAberto,
			                                ((
		                                select
			                                coalesce(sum(Cast((POS.QUANTIDADE * POS.VAL_UNITARIO) as Numeric(17, 2)) - (coalesce(POS.VAL_DESCONTO, 0)) + coalesce(POS.VAL_DESCONTO_FRANQUIA, 0)),
			                                0)
		                                from
			                                OFI_ORDEM_SERVICO OOS,
			                                OFI_PECA_OS POS,
			                                OFI_TIPO_SERVICO TS
		                                where
			                                OOS.EMPRESA = OS.EMPRESA
			                                and OOS.REVENDA = OS.REVENDA
			                                and OOS.NRO_OS = OS.NRO_OS
			                                and POS.EMPRESA = OS.EMPRESA
			                                and POS.REVENDA = OS.REVENDA
			                                and POS.NRO_OS = OS.NRO_OS
			                                and TS.EMPRESA = POS.EMPRESA
			                                and TS.REVENDA = POS.REVENDA
			                                and TS.TIPO_SERVICO = POS.TIPO_SERVICO
			                                and TS.TIPO_SERVICO_OS = 'R'
			                                and OOS.SERVICO_REVISAO IN (9)
                                       ) +
                                       (
		                                select
			                                coalesce(sum(Cast((SOS.QUANTIDADE * SOS.VAL_SERVICO) as Numeric(17, 2)) - (coalesce(SOS.VAL_DESCONTO, 0)) + coalesce(SOS.VAL_DESCONTO_FRANQUIA, 0)),
			                                0)
		                                from
			                                OFI_ORDEM_SERVICO OOS,
			                                OFI_SERVICO_OS SOS,
			                                OFI_TIPO_SERVICO TS
		                                where
			                                OOS.EMPRESA = OS.EMPRESA
			                                and OOS.REVENDA = OS.REVENDA
			                                and OOS.NRO_OS = OS.NRO_OS
			                                and SOS.EMPRESA = OOS.EMPRESA
			                                and SOS.REVENDA = OOS.REVENDA
			                                and SOS.NRO_OS = OOS.NRO_OS
			                                and TS.EMPRESA = SOS.EMPRESA
			                                and TS.REVENDA = SOS.REVENDA
			                                and TS.TIPO_SERVICO = SOS.TIPO_SERVICO
			                                and TS.TIPO_SERVICO_OS = 'R'
			                                and OOS.SERVICO_REVISAO IN (9))) as ValorRevisaoFaturado,
                                      case when OS.SITUACAO_OS in (0, 1)
                                        then ";
            }
            else
            {
                // DB2 select: its per-type values have no Cast, and its part and labour totals
                // come from the LATERAL sources OPO and OSO built below.
                selOficinaOS = $@"select OS.EMPRESA as CodigoEmpresa,
                                      OS.REVENDA as CodigoRevenda,
                                      OS.TEM_CONTRATO as PossuiContrato,
                                      OS.NRO_OS as NumeroOS,
                                      OS.DTA_EMISSAO as DataEmissao,
                                      COALESCE(OS.DTA_HORA_ENCERRAMENTO, OS.DTA_ENCERRAMENTO) as DataEncerramento,
                                      OS.SITUACAO_OS as SituacaoOS,
                                      OS.SITUACAO_LANCAMENTO as SituacaoLancamento,
                                      OS.DTA_FIM_FRANQUIA as DataFinalFranquia,
                                      OS.KILOMETRAGEM as Kilometragem,
                                      OS.CONTATO as CodigoContato,
                                      ATENDE.PLACA as Placa,
                                      ATENDE.CHASSI as Chassi,
                                      ATENDE.CLIENTE_EMISSAO_NF as CodigoClienteEmissaoNF,
                                      ATENDE.SEGURADORA as CodigoSeguradora,
                                      ATENDE.CLIENTE_FATURAMENTO as CodigoClienteFaturamento,
                                      ATENDE.DEPARTAMENTO as CodigoDepartamento,
                                      ATENDE.POLITICA_PRECO as CodigoPoliticaPreco,
                                      CLIENTE.CLIENTE as CodigoCliente,
                                      ATENDE.CLIENTE_EMISSAO_NF_S as CodigoClienteEmissaoNFServicos,
                                      ATENDE.CLIENTE_FATURAMENTO_S as CodigoClienteFaturamentoServicos,
                                      CLIENTE.NOME as NomeCliente,
                                      OS.SERVICO_EXTERNO as ServicoExterno,
                                      OS.DTA_FIM_EXTERNO as DatafinalServicoExterno,
                                      OS.SERVICO_INTERNO as ServicoInterno,
                                      OS.DTA_FIM_INTERNO as DatafinalServicoInterno,
                                      OS.SERVICO_GARANTIA as ServicoGarantia,
                                      OS.DTA_FIM_GARANTIA as DatafinalServicoGarantia,
                                      OS.SERVICO_REVISAO as ServicoRevisao,
                                      OS.DTA_FIM_REVISAO as DataFinalServicoRevisao,
                                      OS.VAL_FRANQUIA as ValorFranquiaSeguro,
                                      OS.DESCONTO_FRANQUIA as ValorDescontoFranquiaSeguro,
                                      ((select coalesce(sum((POS.QUANTIDADE * POS.VAL_UNITARIO) - (coalesce(POS.VAL_DESCONTO, 0)) + coalesce(POS.VAL_DESCONTO_FRANQUIA, 0)),0)
                                          from OFI_PECA_OS POS,
                                               OFI_TIPO_SERVICO TS
                                         where POS.EMPRESA = OS.EMPRESA
                                           and POS.REVENDA = OS.REVENDA
                                           and POS.NRO_OS = OS.NRO_OS
                                           and TS.EMPRESA = POS.EMPRESA
                                           and TS.REVENDA = POS.REVENDA
                                           and TS.TIPO_SERVICO = POS.TIPO_SERVICO
                                           and TS.TIPO_SERVICO_OS = 'E'
                                       ) +
                                       (select coalesce(sum((SOS.QUANTIDADE * SOS.VAL_SERVICO) - (coalesce(SOS.VAL_DESCONTO, 0)) + coalesce(SOS.VAL_DESCONTO_FRANQUIA, 0)),0)
                                          from OFI_SERVICO_OS SOS,
                                               OFI_TIPO_SERVICO TS
                                         where SOS.EMPRESA = OS.EMPRESA
                                           and SOS.REVENDA = OS.REVENDA
                                           and SOS.NRO_OS = OS.NRO_OS
                                           and TS.EMPRESA = SOS.EMPRESA
                                           and TS.REVENDA = SOS.REVENDA
                                           and TS.TIPO_SERVICO = SOS.TIPO_SERVICO
                                           and TS.TIPO_SERVICO_OS = 'E'
                                       )
                                      )  as ValorExterno,
                                      ((select coalesce(sum((POS.QUANTIDADE * POS.VAL_UNITARIO) - (coalesce(POS.VAL_DESCONTO, 0)) + coalesce(POS.VAL_DESCONTO_FRANQUIA, 0)),0)
                                          from OFI_PECA_OS POS,
                                               OFI_TIPO_SERVICO TS
                                         where POS.EMPRESA = OS.EMPRESA
                                           and POS.REVENDA = OS.REVENDA
                                           and POS.NRO_OS = OS.NRO_OS
                                           and TS.EMPRESA = POS.EMPRESA
                                           and TS.REVENDA = POS.REVENDA
                                           and TS.TIPO_SERVICO = POS.TIPO_SERVICO
                                           and TS.TIPO_SERVICO_OS = 'I'
                                       ) +
                                       (select coalesce(sum((SOS.QUANTIDADE * SOS.VAL_SERVICO) - (coalesce(SOS.VAL_DESCONTO, 0)) + coalesce(SOS.VAL_DESCONTO_FRANQUIA, 0)),0)
                                          from OFI_SERVICO_OS SOS,
                                               OFI_TIPO_SERVICO TS
                                         where SOS.EMPRESA = OS.EMPRESA
                                           and SOS.REVENDA = OS.REVENDA
                                           and SOS.NRO_OS = OS.NRO_OS
                                           and TS.EMPRESA = SOS.EMPRESA
                                           and TS.REVENDA = SOS.REVENDA
                                           and TS.TIPO_SERVICO = SOS.TIPO_SERVICO
                                           and TS.TIPO_SERVICO_OS = 'I'
                                       )
                                      ) as ValorInterno,
                                      ((select coalesce(sum((POS.QUANTIDADE * POS.VAL_UNITARIO) - (coalesce(POS.VAL_DESCONTO, 0)) + coalesce(POS.VAL_DESCONTO_FRANQUIA, 0)),0)
                                          from OFI_PECA_OS POS,
                                               OFI_TIPO_SERVICO TS
                                         where POS.EMPRESA = OS.EMPRESA
                                           and POS.REVENDA = OS.REVENDA
                                           and POS.NRO_OS = OS.NRO_OS
                                           and TS.EMPRESA = POS.EMPRESA
                                           and TS.REVENDA = POS.REVENDA
                                           and TS.TIPO_SERVICO = POS.TIPO_SERVICO
                                           and TS.TIPO_SERVICO_OS = 'R'
                                       ) +
                                       (select coalesce(sum((SOS.QUANTIDADE * SOS.VAL_SERVICO) - (coalesce(SOS.VAL_DESCONTO, 0)) + coalesce(SOS.VAL_DESCONTO_FRANQUIA, 0)),0)
                                          from OFI_SERVICO_OS SOS,
                                               OFI_TIPO_SERVICO TS
                                         where SOS.EMPRESA = OS.EMPRESA
                                           and SOS.REVENDA = OS.REVENDA
                                           and SOS.NRO_OS = OS.NRO_OS
                                           and TS.EMPRESA = SOS.EMPRESA
                                           and TS.REVENDA = SOS.REVENDA
                                           and TS.TIPO_SERVICO = SOS.TIPO_SERVICO
                                           and TS.TIPO_SERVICO_OS = 'R'
                                       )
                                      ) as ValorRevisao,
                                      ((select coalesce(sum((POS.QUANTIDADE * POS.VAL_UNITARIO) - (coalesce(POS.VAL_DESCONTO, 0)) + coalesce(POS.VAL_DESCONTO_FRANQUIA, 0)),0)
                                          from OFI_PECA_OS POS, 
                                               OFI_TIPO_SERVICO TS
                                         where POS.EMPRESA = OS.EMPRESA
                                           and POS.REVENDA = OS.REVENDA
                                           and POS.NRO_OS = OS.NRO_OS
                                           and TS.EMPRESA = POS.EMPRESA
                                           and TS.REVENDA = POS.REVENDA
                                           and TS.TIPO_SERVICO = POS.TIPO_SERVICO
                                           and TS.TIPO_SERVICO_OS = 'G'
                                       ) +
                                       (select coalesce(sum((SOS.QUANTIDADE * SOS.VAL_SERVICO) - (coalesce(SOS.VAL_DESCONTO, 0)) + coalesce(SOS.VAL_DESCONTO_FRANQUIA, 0)),0)
                                          from OFI_SERVICO_OS SOS,
                                               OFI_TIPO_SERVICO TS
                                         where SOS.EMPRESA = OS.EMPRESA
                                          and SOS.REVENDA = OS.REVENDA
                                          and SOS.NRO_OS = OS.NRO_OS
                                          and TS.EMPRESA = SOS.EMPRESA
                                          and TS.REVENDA = SOS.REVENDA
                                          and TS.TIPO_SERVICO = SOS.TIPO_SERVICO
                                          and TS.TIPO_SERVICO_OS = 'G'
                                       )
                                      ) as ValorGarantia,
                                      (coalesce(OS.VAL_FRANQUIA,0) - coalesce(OS.DESCONTO_FRANQUIA,0)) as ValorFranquiaSeguroComDesconto,
                                      (select coalesce(sum((POS.QUANTIDADE * POS.VAL_UNITARIO) - (coalesce(POS.VAL_DESCONTO, 0)) + coalesce(POS.VAL_DESCONTO_FRANQUIA, 0)),0) from OFI_PECA_OS POS, OFI_TIPO_SERVICO TS where POS.EMPRESA = OS.EMPRESA and POS.REVENDA = OS.REVENDA and POS.NRO_OS = OS.NRO_OS and TS.EMPRESA = POS.EMPRESA and TS.REVENDA = POS.REVENDA and TS.TIPO_SERVICO = POS.TIPO_SERVICO and TS.TIPO_SERVICO_OS = 'E') as ValorExternoPecas,
                                      (select coalesce(sum((SOS.QUANTIDADE * SOS.VAL_SERVICO) - (coalesce(SOS.VAL_DESCONTO, 0)) + coalesce(SOS.VAL_DESCONTO_FRANQUIA, 0)),0) from OFI_SERVICO_OS SOS, OFI_TIPO_SERVICO TS where SOS.EMPRESA = OS.EMPRESA and SOS.REVENDA = OS.REVENDA and SOS.NRO_OS = OS.NRO_OS and TS.EMPRESA = SOS.EMPRESA and TS.REVENDA = SOS.REVENDA and TS.TIPO_SERVICO = SOS.TIPO_SERVICO and TS.TIPO_SERVICO_OS = 'E') as ValorExternoServicos,
                                      (select coalesce(sum((POS.QUANTIDADE * POS.VAL_UNITARIO) - (coalesce(POS.VAL_DESCONTO, 0)) + coalesce(POS.VAL_DESCONTO_FRANQUIA, 0)),0) from OFI_PECA_OS POS, OFI_TIPO_SERVICO TS where POS.EMPRESA = OS.EMPRESA and POS.REVENDA = OS.REVENDA and POS.NRO_OS = OS.NRO_OS and TS.EMPRESA = POS.EMPRESA and TS.REVENDA = POS.REVENDA and TS.TIPO_SERVICO = POS.TIPO_SERVICO and TS.TIPO_SERVICO_OS = 'I') as ValorInternoPecas,
                                      (select coalesce(sum((SOS.QUANTIDADE * SOS.VAL_SERVICO) - (coalesce(SOS.VAL_DESCONTO, 0)) + coalesce(SOS.VAL_DESCONTO_FRANQUIA, 0)),0) from OFI_SERVICO_OS SOS, OFI_TIPO_SERVICO TS where SOS.EMPRESA = OS.EMPRESA and SOS.REVENDA = OS.REVENDA and SOS.NRO_OS = OS.NRO_OS and TS.EMPRESA = SOS.EMPRESA and TS.REVENDA = SOS.REVENDA and TS.TIPO_SERVICO = SOS.TIPO_SERVICO and TS.TIPO_SERVICO_OS = 'I') as ValorInternoServicos,
                                      (select coalesce(sum((POS.QUANTIDADE * POS.VAL_UNITARIO) - (coalesce(POS.VAL_DESCONTO, 0)) + coalesce(POS.VAL_DESCONTO_FRANQUIA, 0)),0) from OFI_PECA_OS POS, OFI_TIPO_SERVICO TS where POS.EMPRESA = OS.EMPRESA and POS.REVENDA = OS.REVENDA and POS.NRO_OS = OS.NRO_OS and TS.EMPRESA = POS.EMPRESA and TS.REVENDA = POS.REVENDA and TS.TIPO_SERVICO = POS.TIPO_SERVICO and TS.TIPO_SERVICO_OS = 'G') as ValorGarantiaPecas,
                                      (select coalesce(sum((SOS.QUANTIDADE * SOS.VAL_SERVICO) - (coalesce(SOS.VAL_DESCONTO, 0)) + coalesce(SOS.VAL_DESCONTO_FRANQUIA, 0)),0) from OFI_SERVICO_OS SOS, OFI_TIPO_SERVICO TS where SOS.EMPRESA = OS.EMPRESA and SOS.REVENDA = OS.REVENDA and SOS.NRO_OS = OS.NRO_OS and TS.EMPRESA = SOS.EMPRESA and TS.REVENDA = SOS.REVENDA and TS.TIPO_SERVICO = SOS.TIPO_SERVICO and TS.TIPO_SERVICO_OS = 'G') as ValorGarantiaServicos,
                                      (select coalesce(sum((POS.QUANTIDADE * POS.VAL_UNITARIO) - (coalesce(POS.VAL_DESCONTO, 0)) + coalesce(POS.VAL_DESCONTO_FRANQUIA, 0)),0) from OFI_PECA_OS POS, OFI_TIPO_SERVICO TS where POS.EMPRESA = OS.EMPRESA and POS.REVENDA = OS.REVENDA and POS.NRO_OS = OS.NRO_OS and TS.EMPRESA = POS.EMPRESA and TS.REVENDA = POS.REVENDA and TS.TIPO_SERVICO = POS.TIPO_SERVICO and TS.TIPO_SERVICO_OS = 'R') as ValorRevisaoPecas,
                                      (select coalesce(sum((SOS.QUANTIDADE * SOS.VAL_SERVICO) - (coalesce(SOS.VAL_DESCONTO, 0)) + coalesce(SOS.VAL_DESCONTO_FRANQUIA, 0)),0) from OFI_SERVICO_OS SOS, OFI_TIPO_SERVICO TS where SOS.EMPRESA = OS.EMPRESA and SOS.REVENDA = OS.REVENDA and SOS.NRO_OS = OS.NRO_OS and TS.EMPRESA = SOS.EMPRESA and TS.REVENDA = SOS.REVENDA and TS.TIPO_SERVICO = SOS.TIPO_SERVICO and TS.TIPO_SERVICO_OS = 'R') as ValorRevisaoServicos,
                                      case when OS.SERVICO_EXTERNO in (1, 8) then (select coalesce(sum((POS.QUANTIDADE * POS.VAL_UNITARIO) - (coalesce(POS.VAL_DESCONTO, 0)) + coalesce(POS.VAL_DESCONTO_FRANQUIA, 0)),0) from OFI_PECA_OS POS, OFI_TIPO_SERVICO TS where POS.EMPRESA = OS.EMPRESA and POS.REVENDA = OS.REVENDA and POS.NRO_OS = OS.NRO_OS and TS.EMPRESA = POS.EMPRESA and TS.REVENDA = POS.REVENDA and TS.TIPO_SERVICO = POS.TIPO_SERVICO and TS.TIPO_SERVICO_OS = 'E') + (select coalesce(sum((SOS.QUANTIDADE * SOS.VAL_SERVICO) - (coalesce(SOS.VAL_DESCONTO, 0)) + coalesce(SOS.VAL_DESCONTO_FRANQUIA, 0)),0) from OFI_SERVICO_OS SOS, OFI_TIPO_SERVICO TS where SOS.EMPRESA = OS.EMPRESA and SOS.REVENDA = OS.REVENDA and SOS.NRO_OS = OS.NRO_OS and TS.EMPRESA = SOS.EMPRESA and TS.REVENDA = SOS.REVENDA and TS.TIPO_SERVICO = SOS.TIPO_SERVICO and TS.TIPO_SERVICO_OS = 'E') else 0 end as ValorExternoAberto,
                                      case when OS.SERVICO_EXTERNO in (9) then (select coalesce(sum((POS.QUANTIDADE * POS.VAL_UNITARIO) - (coalesce(POS.VAL_DESCONTO, 0)) + coalesce(POS.VAL_DESCONTO_FRANQUIA, 0)),0) from OFI_PECA_OS POS, OFI_TIPO_SERVICO TS where POS.EMPRESA = OS.EMPRESA and POS.REVENDA = OS.REVENDA and POS.NRO_OS = OS.NRO_OS and TS.EMPRESA = POS.EMPRESA and TS.REVENDA = POS.REVENDA and TS.TIPO_SERVICO = POS.TIPO_SERVICO and TS.TIPO_SERVICO_OS = 'E') + (select coalesce(sum((SOS.QUANTIDADE * SOS.VAL_SERVICO) - (coalesce(SOS.VAL_DESCONTO, 0)) + coalesce(SOS.VAL_DESCONTO_FRANQUIA, 0)),0) from OFI_SERVICO_OS SOS, OFI_TIPO_SERVICO TS where SOS.EMPRESA = OS.EMPRESA and SOS.REVENDA = OS.REVENDA and SOS.NRO_OS = OS.NRO_OS and TS.EMPRESA = SOS.EMPRESA and TS.REVENDA = SOS.REVENDA and TS.TIPO_SERVICO = SOS.TIPO_SERVICO and TS.TIPO_SERVICO_OS = 'E') else 0 end as ValorExternoFaturado,
                                      case when OS.SERVICO_INTERNO in (1, 8) then (select coalesce(sum((POS.QUANTIDADE * POS.VAL_UNITARIO) - (coalesce(POS.VAL_DESCONTO, 0)) + coalesce(POS.VAL_DESCONTO_FRANQUIA, 0)),0) from OFI_PECA_OS POS, OFI_TIPO_SERVICO TS where POS.EMPRESA = OS.EMPRESA and POS.REVENDA = OS.REVENDA and POS.NRO_OS = OS.NRO_OS and TS.EMPRESA = POS.EMPRESA and TS.REVENDA = POS.REVENDA and TS.TIPO_SERVICO = POS.TIPO_SERVICO and TS.TIPO_SERVICO_OS = 'I') + (select coalesce(sum((SOS.QUANTIDADE * SOS.VAL_SERVICO) - (coalesce(SOS.VAL_DESCONTO, 0)) + coalesce(SOS.VAL_DESCONTO_FRANQUIA, 0)),0) from OFI_SERVICO_OS SOS, OFI_TIPO_SERVICO TS where SOS.EMPRESA = OS.EMPRESA and SOS.REVENDA = OS.REVENDA and SOS.NRO_OS = OS.NRO_OS and TS.EMPRESA = SOS.EMPRESA and TS.REVENDA = SOS.REVENDA and TS.TIPO_SERVICO = SOS.TIPO_SERVICO and TS.TIPO_SERVICO_OS = 'I') else 0 end as ValorInternoAberto,
                                      case when OS.SERVICO_INTERNO in (9) then (select coalesce(sum((POS.QUANTIDADE * POS.VAL_UNITARIO) - (coalesce(POS.VAL_DESCONTO, 0)) + coalesce(POS.VAL_DESCONTO_FRANQUIA, 0)),0) from OFI_PECA_OS POS, OFI_TIPO_SERVICO TS where POS.EMPRESA = OS.EMPRESA and POS.REVENDA = OS.REVENDA and POS.NRO_OS = OS.NRO_OS and TS.EMPRESA = POS.EMPRESA and TS.REVENDA = POS.REVENDA and TS.TIPO_SERVICO = POS.TIPO_SERVICO and TS.TIPO_SERVICO_OS = 'I') + (select coalesce(sum((SOS.QUANTIDADE * SOS.VAL_SERVICO) - (coalesce(SOS.VAL_DESCONTO, 0)) + coalesce(SOS.VAL_DESCONTO_FRANQUIA, 0)),0) from OFI_SERVICO_OS SOS, OFI_TIPO_SERVICO TS where SOS.EMPRESA = OS.EMPRESA and SOS.REVENDA = OS.REVENDA and SOS.NRO_OS = OS.NRO_OS and TS.EMPRESA = SOS.EMPRESA and TS.REVENDA = SOS.REVENDA and TS.TIPO_SERVICO = SOS.TIPO_SERVICO and TS.TIPO_SERVICO_OS = 'I') else 0 end as ValorInternoFaturado,
                                      case when OS.SERVICO_GARANTIA in (1, 8) then (select coalesce(sum((POS.QUANTIDADE * POS.VAL_UNITARIO) - (coalesce(POS.VAL_DESCONTO, 0)) + coalesce(POS.VAL_DESCONTO_FRANQUIA, 0)),0) from OFI_PECA_OS POS, OFI_TIPO_SERVICO TS where POS.EMPRESA = OS.EMPRESA and POS.REVENDA = OS.REVENDA and POS.NRO_OS = OS.NRO_OS and TS.EMPRESA = POS.EMPRESA and TS.REVENDA = POS.REVENDA and TS.TIPO_SERVICO = POS.TIPO_SERVICO and TS.TIPO_SERVICO_OS = 'G') + (select coalesce(sum((SOS.QUANTIDADE * SOS.VAL_SERVICO) - (coalesce(SOS.VAL_DESCONTO, 0)) + coalesce(SOS.VAL_DESCONTO_FRANQUIA, 0)),0) from OFI_SERVICO_OS SOS, OFI_TIPO_SERVICO TS where SOS.EMPRESA = OS.EMPRESA and SOS.REVENDA = OS.REVENDA and SOS.NRO_OS = OS.NRO_OS and TS.EMPRESA = SOS.EMPRESA and TS.REVENDA = SOS.REVENDA and TS.TIPO_SERVICO = SOS.TIPO_SERVICO and TS.TIPO_SERVICO_OS = 'G') else 0 end as ValorGarantiaAberto,
                                      case when OS.SERVICO_GARANTIA in (9) then (select coalesce(sum((POS.QUANTIDADE * POS.VAL_UNITARIO) - (coalesce(POS.VAL_DESCONTO, 0)) + coalesce(POS.VAL_DESCONTO_FRANQUIA, 0)),0) from OFI_PECA_OS POS, OFI_TIPO_SERVICO TS where POS.EMPRESA = OS.EMPRESA and POS.REVENDA = OS.REVENDA and POS.NRO_OS = OS.NRO_OS and TS.EMPRESA = POS.EMPRESA and TS.REVENDA = POS.REVENDA and TS.TIPO_SERVICO = POS.TIPO_SERVICO and TS.TIPO_SERVICO_OS = 'G') + (select coalesce(sum((SOS.QUANTIDADE * SOS.VAL_SERVICO) - (coalesce(SOS.VAL_DESCONTO, 0)) + coalesce(SOS.VAL_DESCONTO_FRANQUIA, 0)),0) from OFI_SERVICO_OS SOS, OFI_TIPO_SERVICO TS where SOS.EMPRESA = OS.EMPRESA and SOS.REVENDA = OS.REVENDA and SOS.NRO_OS = OS.NRO_OS and TS.EMPRESA = SOS.EMPRESA and TS.REVENDA = SOS.REVENDA and TS.TIPO_SERVICO = SOS.TIPO_SERVICO and TS.TIPO_SERVICO_OS = 'G') else 0 end as ValorGarantiaFaturado,
                                      case when OS.SERVICO_REVISAO in (1, 8) then (select coalesce(sum((POS.QUANTIDADE * POS.VAL_UNITARIO) - (coalesce(POS.VAL_DESCONTO, 0)) + coalesce(POS.VAL_DESCONTO_FRANQUIA, 0)),0) from OFI_PECA_OS POS, OFI_TIPO_SERVICO TS where POS.EMPRESA = OS.EMPRESA and POS.REVENDA = OS.REVENDA and POS.NRO_OS = OS.NRO_OS and TS.EMPRESA = POS.EMPRESA and TS.REVENDA = POS.REVENDA and TS.TIPO_SERVICO = POS.TIPO_SERVICO and TS.TIPO_SERVICO_OS = 'R') + (select coalesce(sum((SOS.QUANTIDADE * SOS.VAL_SERVICO) - (coalesce(SOS.VAL_DESCONTO, 0)) + coalesce(SOS.VAL_DESCONTO_FRANQUIA, 0)),0) from OFI_SERVICO_OS SOS, OFI_TIPO_SERVICO TS where SOS.EMPRESA = OS.EMPRESA and SOS.REVENDA = OS.REVENDA and SOS.NRO_OS = OS.NRO_OS and TS.EMPRESA = SOS.EMPRESA and TS.REVENDA = SOS.REVENDA and TS.TIPO_SERVICO = SOS.TIPO_SERVICO and TS.TIPO_SERVICO_OS = 'R') else 0 end as ValorRevisaoAberto,
                                      case when OS.SERVICO_REVISAO in (9) then (select coalesce(sum((POS.QUANTIDADE * POS.VAL_UNITARIO) - (coalesce(POS.VAL_DESCONTO, 0)) + coalesce(POS.VAL_DESCONTO_FRANQUIA, 0)),0) from OFI_PECA_OS POS, OFI_TIPO_SERVICO TS where POS.EMPRESA = OS.EMPRESA and POS.REVENDA = OS.REVENDA and POS.NRO_OS = OS.NRO_OS and TS.EMPRESA = POS.EMPRESA and TS.REVENDA = POS.REVENDA and TS.TIPO_SERVICO = POS.TIPO_SERVICO and TS.TIPO_SERVICO_OS = 'R') + (select coalesce(sum((SOS.QUANTIDADE * SOS.VAL_SERVICO) - (coalesce(SOS.VAL_DESCONTO, 0)) + coalesce(SOS.VAL_DESCONTO_FRANQUIA, 0)),0) from OFI_SERVICO_OS SOS, OFI_TIPO_SERVICO TS where SOS.EMPRESA = OS.EMPRESA and SOS.REVENDA = OS.REVENDA and SOS.NRO_OS = OS.NRO_OS and TS.EMPRESA = SOS.EMPRESA and TS.REVENDA = SOS.REVENDA and TS.TIPO_SERVICO = SOS.TIPO_SERVICO and TS.TIPO_SERVICO_OS = 'R') else 0 end as ValorRevisaoFaturado,
                                      (OPO.VAL_LIQP + OPO.VAL_FRANP) as ValorTotalPecas,
                                      (OSO.VAL_LIQS + OSO.VAL_FRANS) as ValorTotalServicos,
                                      (OPO.VAL_LIQP + OPO.VAL_FRANP  + OSO.VAL_LIQS + OSO.VAL_FRANS) as SubTotal,
                                      (OPO.VAL_LIQP + OSO.VAL_LIQS) as TotalLiquido,
                                      case when OS.SITUACAO_OS in (0, 1)
                                        then ";

                // LATERAL lets each subquery see the current OS row, so every order gets one OPO
                // row and one OSO row. SUM over no rows returns NULL, so for an order with no
                // parts the part totals and any sum that includes them are NULL.
                joinListaItems = @" , LATERAL (select sum((QUANTIDADE * VAL_UNITARIO) - (coalesce(VAL_DESCONTO, 0))) as VAL_LIQP,
                                                sum(coalesce(VAL_DESCONTO_FRANQUIA, 0)) AS VAL_FRANP
                                           from OFI_PECA_OS
                                          where EMPRESA = OS.EMPRESA
                                            and REVENDA = OS.REVENDA
                                            and NRO_OS = OS.NRO_OS
                                        ) AS OPO,
                                LATERAL (select sum((QUANTIDADE * VAL_SERVICO) - (coalesce(VAL_DESCONTO, 0))) as VAL_LIQS,
                                                sum(coalesce(VAL_DESCONTO_FRANQUIA, 0)) AS VAL_FRANS
                                           from OFI_SERVICO_OS
                                          where EMPRESA = OS.EMPRESA
                                            and REVENDA = OS.REVENDA
                                            and NRO_OS = OS.NRO_OS
                                        ) AS OSO ";
            }

            // The default is set after all filters were built, so the opening-date filter does not
            // see it. It only feeds the Dias calculation. The request object is changed in place.
            if (request.DataFinalAberturaOS == null)
                request.DataFinalAberturaOS = DateTime.Now;

            // Whole days from the emission date to the final date, written in each engine's own
            // syntax. For example, emission on 1 March 15:00 with a final date of 11 March gives
            // 10. Oracle and InterBase first cut the emission date to a day; DB2 uses DAYS. The
            // remaining branch uses datediff(day, ...), which counts day boundaries crossed.
            if (BancoDeDados == "ORACLE")
                selOficinaOS += " ( " + CNPUtils.DataPSql(request.DataFinalAberturaOS.Value, BancoDeDados) + " - to_date(to_char(OS.DTA_EMISSAO,'DD/MM/YYYY'),'DD/MM/YYYY') ) ";
            else if (BancoDeDados == "INTERBASE")
                selOficinaOS += " ( " + CNPUtils.DataPSql(request.DataFinalAberturaOS.Value, BancoDeDados) + " - cast(OS.DTA_EMISSAO as date) ) ";
            else if (BancoDeDados == "DB2")
                selOficinaOS += " ( DAYS( " + CNPUtils.DataPSql(request.DataFinalAberturaOS.Value, BancoDeDados) + " ) - DAYS(OS.DTA_EMISSAO) ) ";
            else
                selOficinaOS += " ( datediff(day,OS.DTA_EMISSAO, " + CNPUtils.DataPSql(request.DataFinalAberturaOS.Value, BancoDeDados) + " ) ) ";

            // Closes the CASE started in the select: orders not open (not status 0 or 1) get Dias
            // 0, which lowers the average in the totals.
            selOficinaOS += $@"                else 0 end as Dias,
                                       (select DES_CATEGORIA
                                          from OFI_CATEGORIA_OS
                                          where EMPRESA = OS.EMPRESA
                                            and REVENDA = OS.REVENDA
                                            and CATEGORIA_OS = OS.CATEGORIA_OS
                                       ) as DescricaoCategoria,
                                       case when (PAR.DIAS_VENCIMENTO_OS_E > 0 and OS.SERVICO_EXTERNO > 0)
                                            then OS.DTA_EMISSAO + PAR.DIAS_VENCIMENTO_OS_E
                                            else NULL
                                       end as DataVencimentoOSServicoExterno,
                                       (select US.LOGIN
                                          from GER_USUARIO US
                                         where US.USUARIO = OS.USUARIO_AUTORIZANTE_OS_E
                                       ) as NomeLoginUsuarioAutorizanteExterno,
                                       case when (PAR.DIAS_VENCIMENTO_OS_I > 0 and OS.SERVICO_INTERNO > 0)
                                            then OS.DTA_EMISSAO+PAR.DIAS_VENCIMENTO_OS_I
                                            else null
                                       end as DataVencimentoOSServicoInterno,
                                       (select US.LOGIN
                                          from GER_USUARIO US
                                         where US.USUARIO = OS.USUARIO_AUTORIZANTE_OS_I
                                       ) as NomeLoginUsuarioAutorizanteInterno,
                                       case when (PAR.DIAS_VENCIMENTO_OS_G > 0 and OS.SERVICO_GARANTIA > 0)
                                         then OS.DTA_EMISSAO+PAR.DIAS_VENCIMENTO_OS_G
                                         else NULL
                                       end as DataVencimentoOSServicoGarantia,
                                       (select US.LOGIN
                                          from GER_USUARIO US
                                         where US.USUARIO = OS.USUARIO_AUTORIZANTE_OS_G
                                       ) as NomeLoginUsuarioAutorizanteGarantia,
                                       case when (PAR.DIAS_VENCIMENTO_OS_R > 0 and OS.SERVICO_REVISAO > 0)
                                         then OS.DTA_EMISSAO + PAR.DIAS_VENCIMENTO_OS_R
                                         else NULL
                                       end as DataVencimentoOSServicoRevisaoServico,
                                       (select US.LOGIN
                                          from GER_USUARIO US
                                         where US.USUARIO = OS.USUARIO_AUTORIZANTE_OS_R
                                       ) as NomeLoginUsuarioAutorizanteRevisaoServico,

                                       case when (PAR.DIAS_VENCIMENTO_OS_G > 0 and OS.SERVICO_PMS_SCANIA > 0)
                                            then OS.DTA_EMISSAO + PAR.DIAS_VENCIMENTO_OS_G
                                            else NULL
                                        end as DataVencimentoOSServicoPMSScania,
                                       (select US.LOGIN from GER_USUARIO US
                                         where US.USUARIO = OS.USUARIO_AUTORIZANTE_OS_PMS_SCA) as NomeLoginUsuarioAutorizantePMSScania,

                                       VM.DES_MODELO as DescricaoModeloVeiculo,
                                       VF.MARCA as MarcaVeiculo,
                                       OS.AGREGA_DESAGREGA as AgregaDesagrega
                                  from OFI_ORDEM_SERVICO OS
                            inner join (select EMPRESA,
                                               REVENDA,
                                               CONTATO,
                                               CHASSI,  
                                               CLIENTE_FATURAMENTO_S,
                                               CLIENTE_EMISSAO_NF_S, 
                                               CLIENTE_EMISSAO_NF,   
                                               POLITICA_PRECO,       
                                               DEPARTAMENTO,         
                                               CLIENTE_FATURAMENTO,  
                                               SEGURADORA,           
                                               VENDEDOR,             
                                               PLACA                 
                                          from OFI_ATENDIMENTO
                                       ) ATENDE ON     OS.EMPRESA = ATENDE.EMPRESA
                                                   and OS.REVENDA = ATENDE.REVENDA
                                                   and OS.CONTATO = ATENDE.CONTATO
                            inner join (select EMPRESA,
                                               REVENDA,
                                               DIAS_VENCIMENTO_OS_R,
                                               DIAS_VENCIMENTO_OS_G,
                                               DIAS_VENCIMENTO_OS_I,
                                               DIAS_VENCIMENTO_OS_E
                                               FROM OFI_PARAMETRO
                                        ) PAR ON     PAR.EMPRESA = OS.EMPRESA
                                                 and PAR.REVENDA = OS.REVENDA
                            inner join (select EMPRESA,
                                               REVENDA,
                                               CONTATO,
                                               CLIENTE
                                          from CAC_CONTATO
                                       ) CONTATO ON     CONTATO.EMPRESA = OS.EMPRESA 
                                                    and CONTATO.REVENDA = OS.REVENDA
                                                    and CONTATO.CONTATO = OS.CONTATO 
                            inner join (select CLIENTE,
                                               NOME
                                          from FAT_CLIENTE
                                       ) CLIENTE ON CLIENTE.CLIENTE = CONTATO.CLIENTE
                            inner join (select CHASSI,
                                               MODELO 
                                          from OFI_FICHA_SEGUIMENTO
                                       ) OFS ON OFS.CHASSI = ATENDE.CHASSI
                            left join (select VM.DES_MODELO,
                                              VM.MODELO,
                                              VM.FAMILIA,
                                              VM.EMPRESA
                                         from VEI_MODELO VM
                                      ) VM ON (VM.EMPRESA =     ATENDE.EMPRESA
                                                            and VM.MODELO = OFS.MODELO)
                            left join (select VF.FAMILIA,
                                              VF.MARCA,
                                              VF.EMPRESA
                                         from VEI_FAMILIA VF
                                      ) VF ON (VF.EMPRESA = VM.EMPRESA and VF.FAMILIA = VM.FAMILIA)
                            {joinListaItems}
                            where ";

            // Always the first WHERE condition, bound from the request. It is what makes " and " a
            // valid prefix for every condition appended after it. Because the totals query wraps
            // this same text, the company and store limit also applies to the totals.
            selOficinaOS += "        OS.EMPRESA = :CodigoEmpresa and OS.REVENDA = :CodigoRevenda ";

            // Appended directly, not through the filter list. Only true adds the condition. False
            // and null both leave accessory-installation orders mixed with all the others rather
            // than excluding them.
            if (request.OSInstalacaoAcessorios.HasValue && request.OSInstalacaoAcessorios.Value == true)
            {
                // Only the literal 'S' matches. Any other stored value, including null, drops the
                // order when this filter is on.
                selOficinaOS += " and OS.NFVEICULO_OSINT = 'S' ";
            }

            // Empty means the pending-return filter was not requested or the lookup returned no
            // text. In both cases no NRO_OS restriction is added.
            if (!string.IsNullOrEmpty(osPendentesDevolucao))
            {
                // The list text goes between the parentheses unchanged, so it must hold at least
                // one value. For example, "101, 205" yields OS.NRO_OS in ( 101, 205 ).
                selOficinaOS += $" and OS.NRO_OS in ( {osPendentesDevolucao} ) ";
            }

            // Conditions are appended in the order they were collected. Since each one is ANDed,
            // changing that order changes only the SQL text, not the rows.
            foreach (string filtroLicenca in selFiltroLicencas)
            {
                // The spaces inside each entry are kept, so the text is padded but still valid. An
                // entry that needs its own OR must carry its own parentheses, as the closing-date
                // and overdue blocks do; otherwise AND precedence would split it.
                selOficinaOS += $" and {filtroLicenca} ";
            }

            // Wraps the full filtered select as a derived table, so the totals cover exactly the
            // same rows as the list. avg(Dias) is cast to text so every engine returns the same
            // type for MediaDias. The sums skip NULL columns.
            var selTotalizadorOSQuantidades = $@"select count(*)                            as QuantidadeRegistros,
                                                     CAST(avg(Dias) AS VARCHAR(100))     as MediaDias,
                                                     sum(ValorExterno)                   as ValorTotalExterno,
                                                     sum(ValorExternoPecas)              as ValorTotalExternoPecas,
                                                     sum(ValorExternoServicos)           as ValorTotalExternoServico,
                                                     sum(ValorInterno)                   as ValorTotalInterno,
                                                     sum(ValorInternoPecas)              as ValorTotalInternoPecas,
                                                     sum(ValorInternoServicos)           as ValorTotalInternoServicos,
                                                     sum(ValorGarantia)                  as ValorTotalGarantia,
                                                     sum(ValorGarantiaPecas)             as ValorTotalGarantiaPecas,
                                                     sum(ValorGarantiaServicos)          as ValorTotalGarantiaServicos,
                                                     sum(ValorRevisao)                   as ValorTotalRevisao,
                                                     sum(ValorRevisaoPecas)              as ValorTotalRevisaoPecas,
                                                     sum(ValorRevisaoServicos)           as ValorTotalRevisaoServicos,
                                                     sum(ValorTotalPecas)                as ValorTotalPecas,
                                                     sum(ValorTotalServicos)             as ValorTotalServicos,
                                                     sum(SubTotal)                       as SubTotal,
                                                     sum(ValorFranquiaSeguroComDesconto) as ValorTotalDescontoFranquia,
                                                     sum(TotalLiquido)                   as ValorTotalLiquido,
                                                     sum(ValorExternoAberto) as ValorExternoAberto,
	                                                 sum(ValorExternoFaturado) as ValorExternoFaturado,
	                                                 sum(ValorInternoAberto) as ValorInternoAberto,
	                                                 sum(ValorInternoFaturado) as ValorInternoFaturado,
	                                                 sum(ValorGarantiaAberto) as ValorGarantiaAberto,
	                                                 sum(ValorGarantiaFaturado) as ValorGarantiaFaturado,
	                                                 sum(ValorRevisaoAberto) as ValorRevisaoAberto,
	                                                 sum(ValorRevisaoFaturado) as ValorRevisaoFaturado
                                               from ( {selOficinaOS} ) tabela ";

            // The ORDER BY is added only after this query runs, so the derived table never
            // contains one. The totals query runs before the list query, so it also runs when the
            // list turns out empty.
            response.Totalizador = DbContext.Obter<OfiOrdemServicoTotalizadorResponse>(selTotalizadorOSQuantidades, request);
            // Sorting by order number makes the item list order stable.
            selOficinaOS += " order by OS.NRO_OS ";
            // Runs the ordered select with the same request as parameter source, so every named
            // parameter resolves exactly as in the totals query. Each row carries its own Dias,
            // the value averaged into MediaDias. For example, three rows with Dias 10, 0 and 5
            // give an average of 5.
            response.ListaItems = DbContext.ObterLista<OfiOrdemServicoItemResponse>(selOficinaOS, request, posNaoContado: true);
            // An empty result becomes an error, and the totals already read are thrown away with
            // it.
            if (!response.ListaItems.Any())
            {
                // Thrown after both queries have run. The caller gets no partial response, and
                // request.DataFinalAberturaOS may already have been set to the current time.
                throw new BeltaroException("Nenhum registro encontrado com os parâmetros informados.");
            }
            // Reached only with at least one item. Totalizador holds the aggregates over the same
            // rows, and ListaItems is sorted by order number.
            return response;
        }
        #endregion
    }
}
