/*
 * Computes a customer's or customer group's open, not yet invoiced total by running up to five
 * scalar SQL sums and adding them into one running decimal. The finance settings and the brand are
 * read first. Their flags then switch on three sections in a fixed order: counter sales, workshop
 * service orders and quotes. Each query is built the same way: a FROM/JOIN block, then either a
 * single-customer or a group WHERE, then shared AND filters, then an optional dealer-credit filter
 * and an optional exclusion of the current contact. SomarTodoAtendimento picks, in every section,
 * between summing credit-blocking payment lines and summing full item values.
 */
using MelveLin.DTO.Models.Financeiro;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Linq;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Http.Features;

namespace MelveLin.Geral
{
    public partial class FuncoesGerais : BaseModulo
    {
        /// <summary>
        /// Returns the open, not yet invoiced amount for one billing customer or, when pGrupo is
        /// nonzero, for every customer in that group. Each enabled category runs its own scalar
        /// query and adds to a running total, so the result is the sum of counter sales, workshop
        /// orders and quotes as switched on in the finance settings. The result is never null:
        /// every query result falls back to 0.
        /// </summary>
        public static decimal? BuscaValoresNaoFaturados(
            int pEmpresa,
            int pRevenda,
            long pContato,
            int pCliente,
            int pGrupo,
            DateTime pDataProcessamento,
            bool consideraContatoAtual = false
        )
        {
            // Every query block starts with a plain assignment before appending, so no text from
            // an earlier category's query carries into the next one.
            string sql;
            // Starting at 0 means that when no section flag is 'S' and the dealer-credit check is
            // off, the method returns 0 without running any total query.
            decimal? vlTotal = 0;
            // True only for FORD dealers whose FOR_PARAMETRO row has INTEGRA_AUTO_BUSCA = 'S'. It
            // also switches on counter sales even when SomarVendasBalcao is not 'S'.
            var forDeuCredito = false;
            // The settings are read once and shared by all three sections. The checks are exact
            // character comparisons: only 'S' turns a section on, and for SomarTodoAtendimento
            // only 'N' selects the payment-line variant. Any other value, 'S' included, selects
            // the full-value sums.
            var finParametro = ObterDadosFinParametro(pEmpresa, pRevenda);
            // The brand is compared with a literal using C# string equality, which is
            // case-sensitive, so a differently cased brand value skips the integration lookup.
            var marca = new GerRevendaModulo()
                .ObterMarca(pEmpresa, pRevenda);
            // The brand decides whether the FORD order-integration rules apply to counter sales.
            if (marca == "FORD")
            {
                // The flag is read as a nullable char, and the comparison below treats null the
                // same as any value other than 'S', leaving forDeuCredito false.
                char? forIntegra = Conexao.GetInstance()
                    .GetScalar<char?>($@"SELECT INTEGRA_AUTO_BUSCA FROM FOR_PARAMETRO WHERE EMPRESA = {pEmpresa} AND REVENDA = {pRevenda}");
                forDeuCredito =  forIntegra == 'S';
            }
            // The counter section runs when either condition holds. For example, with
            // SomarVendasBalcao = 'N' and the integration flag 'S', it still runs, with the extra
            // joins and the order-payment filter added.
            if (
                finParametro.SomarVendasBalcao == 'S'
                ||forDeuCredito
            )
            {
            // With 'N', only payment-form amounts whose payment condition has BLOQUEIA_CREDITO =
            // 'S' are summed. Otherwise the full item values are summed, whatever the payment
            // condition.
            if (finParametro.SomarTodoAtendimento == 'N')
            {
                // Sums OFP.VALOR for each payment line of a counter attendance, matched on
                // company, dealer and contact. The payment condition is joined on company and
                // condition code so that the BLOQUEIA_CREDITO filter below can be applied to each
                // line.
                sql = @"SELECT SUM(OFP.VALOR) VALOR from ofi_Atendimento OA 
                                   INNER JOIN ofi_forma_pagamento OFP ON OA.EMPRESA = OFP.EMPRESA 
                                   AND OA.REVENDA = OFP.REVENDA AND OA.CONTATO = OFP.CONTATO 
                                   INNER JOIN fat_condicao_pagamento FCP ON OFP.EMPRESA = FCP.EMPRESA 
                                   AND OFP.CONDICAO = FCP.CONDICAO ";
                // The joins have to be appended here, before either WHERE branch. Adding them
                // after the WHERE would produce invalid SQL.
                if(forDeuCredito){
                    // LEFT JOINs keep contacts that have no CAC_CONTATO or order row. The filter
                    // added after the WHERE clause keeps or drops rows based on these joins.
                    sql+= " LEFT JOIN CAC_CONTATO CC ON CC.EMPRESA = OA.EMPRESA AND CC.REVENDA = OA.REVENDA"+
                                        @" AND CC.CONTATO = OA.CONTATO LEFT JOIN FOR_AUTO_BUSCA_PEDIDO FABP " + 
                                        @" ON FABP.EMPRESA = CC.EMPRESA"+
                                        @" AND FABP.REVENDA = CC.REVENDA AND FABP.ORDER_ID = CC.ORDER_ID_AUTO_BUSCA ";
                }
                // A nonzero group takes priority, and pCliente is ignored. The group filter
                // matches on FAT_CLIENTE.GRUPO_CLIENTE through the billing customer.
                if (pGrupo != 0)
                    sql += @" WHERE EXISTS ( Select CLIENTE from FAT_CLIENTE FCL 
                                         WHERE OA.CLIENTE_FATURAMENTO = FCL.CLIENTE 
                                         and FCL.GRUPO_CLIENTE = " + pGrupo + " )";
                else
                    sql += @" WHERE OA.CLIENTE_FATURAMENTO = " + pCliente;

                // Both WHERE branches end without a trailing AND, so every shared filter begins
                // with AND. This variant keeps attendances with SITUACAO 0 or 1, while the
                // full-value counter query keeps only 0.
                sql +=
                    @"   AND OA.ORIGEM = 'P'
                         AND OA.SITUACAO in (0, 1) 
                         AND FCP.BLOQUEIA_CREDITO = 'S' 
                         AND OFP.ORIGEM = 'P'
                         AND OA.EMPRESA > 0 AND OA.REVENDA > 0 AND OA.CONTATO > 0
                         ";
                // The filter refers to the FABP alias, which exists only when the matching joins
                // were added above. That is why both pieces sit under the same flag.
                if(forDeuCredito){
                    // The LEFT JOIN leaves FABP.ORDER_ID null for contacts with no linked order,
                    // and those still count. Linked orders count only when paid with one of the
                    // two dealer-credit codes, so orders paid any other way stay out of the credit
                    // total.
                    sql+=@" AND (((FABP.ORDER_ID > 0) AND (FABP.PAYMENT_CODE IN ('DEALERCREDIT', 'DEALER_CREDIT')))"+
                                      @" OR (FABP.ORDER_ID IS NULL))";
                }
                // The contact being edited is left out unless the caller asks for it. A caller
                // that adds the current sale's value separately would otherwise count it twice.
                if (pContato > 0 && !consideraContatoAtual)
                    sql += "   AND OA.CONTATO <> " + pContato;

                // Keeps the total from earlier categories, because the next line overwrites
                // vlTotal with this query's result.
                var totalBalcao = vlTotal;
                // SUM returns NULL when no row matches, so it is treated as 0 to keep the running
                // total from turning null.
                vlTotal = Conexao.GetInstance().GetScalar<decimal?>(sql) ?? 0;
                // The counter section always runs first, so the saved total is still 0 here. For
                // example, 0 + 250.00 gives 250.00. The same save-and-add pattern in the later
                // sections carries the running sum forward.
                vlTotal = totalBalcao + vlTotal;
            }
            else
            {
                // The full-value counter variant sums VAL_TOTAL of the counter parts linked to the
                // attendance through ATENDE_BALCAO = CONTATO. There is no payment-condition join,
                // so BLOQUEIA_CREDITO has no effect on this sum.
                sql = @"SELECT SUM(PPB.VAL_TOTAL) VALOR
                                 from ofi_Atendimento OA
                                 INNER JOIN PEC_PECA_BALCAO PPB
                                 ON PPB.EMPRESA = OA.EMPRESA
                                 AND PPB.REVENDA = OA.REVENDA
                                 AND PPB.ATENDE_BALCAO = OA.CONTATO";

                if(forDeuCredito){
                    // These are the same order-integration joins as in the payment-line variant,
                    // placed before the WHERE for the same reason.
                    sql+= " LEFT JOIN CAC_CONTATO CC ON CC.EMPRESA = OA.EMPRESA AND CC.REVENDA = OA.REVENDA"+
                                        @" AND CC.CONTATO = OA.CONTATO LEFT JOIN FOR_AUTO_BUSCA_PEDIDO FABP " + 
                                        @" ON FABP.EMPRESA = CC.EMPRESA"+
                                        @" AND FABP.REVENDA = CC.REVENDA AND FABP.ORDER_ID = CC.ORDER_ID_AUTO_BUSCA ";
                }

                // A nonzero group filters on FAT_CLIENTE.GRUPO_CLIENTE and ignores pCliente. For
                // example, pGrupo = 7 matches every billing customer in group 7, while pGrupo = 0
                // with pCliente = 0 matches only attendances billed to customer 0.
                if (pGrupo != 0)
                    sql += @" WHERE EXISTS ( Select CLIENTE from FAT_CLIENTE FCL 
                                                    WHERE OA.CLIENTE_FATURAMENTO = FCL.CLIENTE
                                                        and FCL.GRUPO_CLIENTE = " + pGrupo + ")";
                else
                    sql += @" WHERE OA.CLIENTE_FATURAMENTO = " + pCliente;

                sql +=
                    @"
                   AND OA.ORIGEM = 'P'
                   AND OA.SITUACAO in (0)
                   AND OA.EMPRESA > 0
                   AND OA.REVENDA > 0
                   AND OA.CONTATO > 0
                 ";
                if(forDeuCredito){
                    // This is appended after the shared filters so that it joins the WHERE with
                    // AND. Contacts without a linked order (null ORDER_ID) pass through.
                    sql+=@" AND (((FABP.ORDER_ID > 0) AND (FABP.PAYMENT_CODE IN ('DEALERCREDIT', 'DEALER_CREDIT')))"+
                                      @" OR (FABP.ORDER_ID IS NULL))";
                }
                // pContato values of 0 or below never add this exclusion, whatever
                // consideraContatoAtual says.
                if (pContato > 0 && !consideraContatoAtual)
                    sql += "   AND OA.CONTATO <> " + pContato;

                var totalBalcao = vlTotal;
                // A null SUM, meaning no matching parts, becomes 0 before it is added to the
                // running total.
                vlTotal = Conexao.GetInstance().GetScalar<decimal?>(sql) ?? 0;
                vlTotal = totalBalcao + vlTotal;
            }
            }

            // The workshop flag is checked on its own, independent of the counter section. Its sum
            // is added on top of whatever the counter section produced.
            if (finParametro.SomarVendasOficina == 'S')
            {
            // The same 'N' switch as in the counter section, choosing between credit-blocking
            // payment lines and full item values.
            if (finParametro.SomarTodoAtendimento == 'N')
            {
                // Sums service-order payment lines matched by order number. A payment line counts
                // only when its TIPO_SERVICO_OS matches a filled service field on the order: 'E'
                // needs SERVICO_EXTERNO, 'R' needs SERVICO_REVISAO and 'F' needs
                // SITUACAO_FRANQUIA, each not null and not 9. OFI_SOLICITACAO is joined so that
                // the quote check below can read OS.NRO_ORCAMENTO.
                sql =
                    @"SELECT SUM(OFP.VALOR) VALOR  
  from ofi_Atendimento OA
            INNER JOIN OFI_ORDEM_SERVICO OOS 
												ON OA.REVENDA = OOS.REVENDA
                                               and OA.EMPRESA = OOS.EMPRESA
                                               and OA.CONTATO = OOS.CONTATO
     inner join OFI_SOLICITACAO OS
                                               on (OOS.EMPRESA = OS.EMPRESA and OOS.REVENDA = OS.REVENDA and
                                               OOS.CONTATO = OS.CONTATO)
                    INNER JOIN ofi_forma_pagamento_os OFP
												ON OOS.EMPRESA = OFP.EMPRESA 
                                               AND OOS.REVENDA    = OFP.REVENDA
                                               AND OOS.NRO_OS     = OFP.NRO_OS 
                                                AND ((OFP.TIPO_SERVICO_OS = 'E'
                                                AND OOS.SERVICO_EXTERNO IS NOT NULL
                                                AND OOS.SERVICO_EXTERNO <> 9)
                                               OR (OFP.TIPO_SERVICO_OS = 'R' 
                                                AND OOS.SERVICO_REVISAO IS NOT NULL
                                                AND OOS.SERVICO_REVISAO <> 9)
                                               OR  (OFP.TIPO_SERVICO_OS = 'F' 
                                                AND OOS.SITUACAO_FRANQUIA IS NOT NULL
                                               AND OOS.SITUACAO_FRANQUIA <> 9))
     INNER JOIN fat_condicao_pagamento FCP 
												ON OFP.EMPRESA = FCP.EMPRESA 
                                               AND OFP.CONDICAO = FCP.CONDICAO
 ";

                // This is the same customer-or-group choice as in the counter section; the WHERE
                // keyword comes only from here.
                if (pGrupo != 0)
                    sql += @" WHERE EXISTS ( Select CLIENTE from FAT_CLIENTE FCL 
                                                        WHERE OA.CLIENTE_FATURAMENTO = FCL.CLIENTE
                                                       and FCL.GRUPO_CLIENTE = " + pGrupo + ")";
                else
                    sql += @" WHERE OA.CLIENTE_FATURAMENTO = " + pCliente;

                // Service orders raised from a quote are left out here. They are counted in the
                // quotes section, so with both settings on each order is counted once.
                sql +=
                        @"
   AND OA.ORIGEM  = 'O'
   AND OFP.ORIGEM = 'P'
   AND OA.SITUACAO in (0, 1)
   AND FCP.BLOQUEIA_CREDITO = 'S'
   AND OA.EMPRESA > 0
   AND OA.REVENDA > 0
   AND OA.CONTATO > 0
   and not exists (Select OO.NRO_ORCAMENTO
                              from OFI_ORCAMENTO OO
                            where OO.EMPRESA = OS.EMPRESA
                                   and OO.REVENDA = OS.REVENDA
                                   and OO.CONTATO = OS.CONTATO
                                   and OO.NRO_ORCAMENTO = OS.NRO_ORCAMENTO)
                      ";
                // The exclusion is appended last, so it works regardless of which WHERE branch was
                // taken.
                if (pContato > 0 && !consideraContatoAtual)
                    sql += "   AND OA.CONTATO <> " + pContato;

                var totalOfi = vlTotal;
                // The workshop result is added to the counter total. For example, a saved 250.00
                // plus a query result of 100.00 gives 350.00, and a null result adds 0.
                vlTotal = Conexao.GetInstance().GetScalar<decimal?>(sql) ?? 0;
                vlTotal = totalOfi + vlTotal;
            }
            else
            {
                // Full-value workshop sum per request. One grouped subquery totals parts as unit
                // price × quantity − discount, and another totals services as quantity × unit
                // price − discount. The LEFT JOINs with coalesce let a request that has only parts
                // or only services still count. For example, 2 parts at 50.00 with 10.00 discount
                // and no services gives 90.00 + 0 = 90.00.
                sql =
                    @"select SUM(coalesce(PECA.VALOR,0) +coalesce(SERVICO.VALOR,0)) VALOR
    from OFI_ATENDIMENTO OA
                        inner join OFI_ORDEM_SERVICO OOS
                                     on (OOS.EMPRESA = OA.EMPRESA and OOS.REVENDA = OA.REVENDA and
					OOS.CONTATO = OA.CONTATO)
                       inner join OFI_SOLICITACAO OS
                                     on (OOS.EMPRESA = OS.EMPRESA and OOS.REVENDA = OS.REVENDA and
					OOS.CONTATO = OS.CONTATO)
 
           left outer Join (select SUM(coalesce(OPS.VAL_UNITARIO, 0) *
                                                   coalesce(OPS.QUANTIDADE, 0)-
                                                      coalesce(OPS.VAL_DESCONTO,0)) VALOR,
                                   OPS.EMPRESA,
                                                      OPS.REVENDA,
                                                      OPS.CONTATO,
                                                      OPS.NRO_SOLICITACAO
                                          from OFI_PECA_SOLICITADA OPS
                                     group by OPS.EMPRESA,
                                                      OPS.REVENDA,
                                                      OPS.CONTATO,
                                                      OPS.NRO_SOLICITACAO) PECA
                on (OS.EMPRESA = PECA.EMPRESA and OS.REVENDA = PECA.REVENDA and
                    OS.CONTATO = PECA.CONTATO and
                                      OS.NRO_SOLICITACAO = PECA.NRO_SOLICITACAO)
                   left outer Join (select SUM(coalesce(OSS.QUANTIDADE, 0) *
                                                     coalesce(OSS.VAL_UNITARIO, 0)-
                                                    coalesce(OSS.VAL_DESCONTO,0)) VALOR,
                                  OSS.EMPRESA,
                                                      OSS.REVENDA,
                                                      OSS.CONTATO,
                                                      OSS.NRO_SOLICITACAO
                                          from OFI_SERVICO_SOLICITADO OSS
                                   group by OSS.EMPRESA,
                                                      OSS.REVENDA,
                                                      OSS.CONTATO,
                                                      OSS.NRO_SOLICITACAO) SERVICO
             on (OS.EMPRESA = SERVICO.EMPRESA and OS.REVENDA = SERVICO.REVENDA and
       OS.CONTATO = SERVICO.CONTATO and
                                  OS.NRO_SOLICITACAO = SERVICO.NRO_SOLICITACAO)
";

                // The same group-or-customer filter, written after the request-level subqueries so
                // that it applies to the joined attendance rows.
                if (pGrupo != 0)
                    sql += @" WHERE EXISTS ( Select CLIENTE from FAT_CLIENTE FCL 
                                                        WHERE OA.CLIENTE_FATURAMENTO = FCL.CLIENTE
                                                       and FCL.GRUPO_CLIENTE = " + pGrupo + ")";
                else
                    sql += @" WHERE OA.CLIENTE_FATURAMENTO = " + pCliente;

                // No payment condition is involved here, so nothing is filtered by
                // BLOQUEIA_CREDITO. Requests are limited to TIPO_SERVICO_OS 'E' or 'R', and
                // requests pointing at a quote are left to the quotes section.
                sql +=
                    @" and OA.ORIGEM = 'O'
                                            and OA.SITUACAO in (0, 1)
                                      and OS.TIPO_SERVICO_OS in ('E', 'R')
                           and not exists (Select OO.NRO_ORCAMENTO
                                from OFI_ORCAMENTO OO
                                         where OO.EMPRESA = OS.EMPRESA
                               and OO.REVENDA = OS.REVENDA
                               and OO.CONTATO = OS.CONTATO
                               and OO.NRO_ORCAMENTO = OS.NRO_ORCAMENTO)
";
                // The same exclusion of the current contact as in the payment-line workshop query.
                if (pContato > 0 && !consideraContatoAtual)
                    sql += "   AND OA.CONTATO <> " + pContato;

                var totalOfi = vlTotal;
                // As in the other sections, a null sum adds 0 to the carried total.
                vlTotal = Conexao.GetInstance().GetScalar<decimal?>(sql) ?? 0;
                vlTotal = totalOfi + vlTotal;
            }
            }

            // Quotes are counted in two parts. Quotes not yet turned into a service order count
            // only while DTA_VALIDADE has not passed pProcessamento. Service orders that came from
            // a quote count regardless of that date.
            if (finParametro.SomarVendasOrcamentos == 'S')
            {
            // The 'N' variant runs two queries in sequence, and each adds its own sum to the
            // running total.
            if (finParametro.SomarTodoAtendimento == 'N')
            {
                // Sums the payment lines of quotes, matching the payment line to the quote by
                // contact, and keeps only lines whose payment condition blocks credit.
                sql =
                    @" select SUM(OFP.VALOR) VALOR
                       from OFI_ATENDIMENTO OA
                 inner join ofi_orcamento OO
                 on OO.EMPRESA = OA.EMPRESA and OO.REVENDA = OA.REVENDA and
                    OO.CONTATO = OA.CONTATO
             inner join OFI_FORMA_PAGAMENTO OFP
              on OFP.EMPRESA = OO.EMPRESA and OFP.REVENDA = OO.REVENDA and
                    OFP.CONTATO = OO.CONTATO
            INNER JOIN fat_condicao_pagamento FCP 
               ON OFP.EMPRESA = FCP.EMPRESA AND OFP.CONDICAO = FCP.CONDICAO ";

                // The same customer-or-group choice as in the other queries.
                if (pGrupo != 0)
                    sql += @" WHERE EXISTS ( Select CLIENTE from FAT_CLIENTE FCL 
                                                        WHERE OA.CLIENTE_FATURAMENTO = FCL.CLIENTE
                                                       and FCL.GRUPO_CLIENTE = " + pGrupo + ")";
                else
                    sql += @" WHERE OA.CLIENTE_FATURAMENTO = " + pCliente;

                // pDataProcessamento is used only in the quote conditions, and it is turned into
                // SQL text through CNPUtils.DataPSql with the connection's database setting. The
                // >= keeps a quote whose DTA_VALIDADE equals that date. The NOT EXISTS drops every
                // quote of a contact that already has any service order. Such quotes are then
                // handled by the next query.
                sql +=
                    "   and FCP.BLOQUEIA_CREDITO = 'S' " +
                    "   and OFP.ORIGEM = 'P' " +
                    "   and OA.ORIGEM =  'O' " +
                    "   and OO.DTA_VALIDADE >= " + CNPUtils.DataPSql(pDataProcessamento, Conexao.BancoDados()) + " " +
                    @"   and not exists (Select OOS.NRO_OS
                              from OFI_ORDEM_SERVICO OOS
                             where OOS.EMPRESA = OA.EMPRESA
                        and OOS.REVENDA = OA.REVENDA
                        and OOS.CONTATO = OA.CONTATO)             ";
                // The current contact is left out of the quote sum unless the caller asks to
                // include it.
                if (pContato > 0 && !consideraContatoAtual)
                    sql += "   AND OA.CONTATO <> " + pContato;

                var totalOfiOrcamento = vlTotal;
                // The quote payment-line sum is added on top of the counter and workshop totals
                // already carried in vlTotal.
                vlTotal = Conexao.GetInstance().GetScalar<decimal?>(sql) ?? 0;
                vlTotal = totalOfiOrcamento + vlTotal;

                // Mirror of the workshop query, but keeps only orders whose request points at a
                // quote, which is the complement of the workshop section's NOT EXISTS.
                sql =
                    @"SELECT SUM(OFP.VALOR) VALOR  
  from ofi_Atendimento OA
            INNER JOIN OFI_ORDEM_SERVICO OOS 
												ON OA.REVENDA = OOS.REVENDA
                                               and OA.EMPRESA = OOS.EMPRESA
                                               and OA.CONTATO = OOS.CONTATO
     inner join OFI_SOLICITACAO OS
                                               on (OOS.EMPRESA = OS.EMPRESA and OOS.REVENDA = OS.REVENDA and
                                               OOS.CONTATO = OS.CONTATO)
                    INNER JOIN ofi_forma_pagamento_os OFP
												ON OOS.EMPRESA = OFP.EMPRESA 
                                               AND OOS.REVENDA    = OFP.REVENDA
                                               AND OOS.NRO_OS     = OFP.NRO_OS 
                                                AND ((OFP.TIPO_SERVICO_OS = 'E'
                                                AND OOS.SERVICO_EXTERNO IS NOT NULL
                                                AND OOS.SERVICO_EXTERNO <> 9)
                                               OR (OFP.TIPO_SERVICO_OS = 'R' 
                                                AND OOS.SERVICO_REVISAO IS NOT NULL
                                                AND OOS.SERVICO_REVISAO <> 9)
                                               OR  (OFP.TIPO_SERVICO_OS = 'F' 
                                                AND OOS.SITUACAO_FRANQUIA IS NOT NULL
                                               AND OOS.SITUACAO_FRANQUIA <> 9))
     INNER JOIN fat_condicao_pagamento FCP 
												ON OFP.EMPRESA = FCP.EMPRESA 
                                               AND OFP.CONDICAO = FCP.CONDICAO
 ";

                // The group or customer filter is repeated because each query is built from
                // scratch.
                if (pGrupo != 0)
                    sql += @" WHERE EXISTS ( Select CLIENTE from FAT_CLIENTE FCL 
                                                        WHERE OA.CLIENTE_FATURAMENTO = FCL.CLIENTE
                                                       and FCL.GRUPO_CLIENTE = " + pGrupo + ")";
                else
                    sql += @" WHERE OA.CLIENTE_FATURAMENTO = " + pCliente;

                // These filters match the workshop payment-line query line for line, except that
                // the last test is EXISTS instead of NOT EXISTS, so no order is counted in both
                // sections.
                sql +=
                    @"
   AND OA.ORIGEM = 'O'
   AND OFP.ORIGEM = 'P'
   AND OA.SITUACAO in (0, 1)
   AND FCP.BLOQUEIA_CREDITO = 'S'
   AND OA.EMPRESA > 0
   AND OA.REVENDA > 0
   AND OA.CONTATO > 0
   and exists (Select OO.NRO_ORCAMENTO
                                from OFI_ORCAMENTO OO
                            where OO.EMPRESA = OS.EMPRESA
                                   and OO.REVENDA = OS.REVENDA
                                   and OO.CONTATO = OS.CONTATO
                                   and OO.NRO_ORCAMENTO = OS.NRO_ORCAMENTO)
                      ";
                // The exclusion follows the EXISTS block and joins the WHERE with AND.
                if (pContato > 0 && !consideraContatoAtual)
                    sql += "   AND OA.CONTATO <> " + pContato;

                var totalOfi = vlTotal;
                // This second quote query also adds to the carried total instead of replacing it.
                vlTotal = Conexao.GetInstance().GetScalar<decimal?>(sql) ?? 0;
                vlTotal = totalOfi + vlTotal;
            }
            else
            {
                // Full-value sum for quotes that do not yet have a service order, joined on the
                // request tied to each quote number.
                sql =
                    @"select SUM(coalesce(PECA.VALOR,0) +coalesce(SERVICO.VALOR,0)) VALOR
      from OFI_ATENDIMENTO OA
                   inner join ofi_orcamento OO
                              on (OO.EMPRESA = OA.EMPRESA and OO.REVENDA = OA.REVENDA and
                                  OO.CONTATO = OA.CONTATO)
          inner join OFI_SOLICITACAO OS
                     on (OO.EMPRESA = OS.EMPRESA and OO.REVENDA = OS.REVENDA and
                         OO.CONTATO = OS.CONTATO and OO.NRO_ORCAMENTO = OS.NRO_ORCAMENTO)
 
           left outer Join (select SUM(coalesce(OPS.VAL_UNITARIO, 0) *
                                               coalesce(OPS.QUANTIDADE, 0)-
                                                  coalesce(OPS.VAL_DESCONTO,0)) VALOR,
                                  OPS.EMPRESA,
                                                  OPS.REVENDA,
                                                  OPS.CONTATO,
                                                  OPS.NRO_SOLICITACAO
                                       from OFI_PECA_SOLICITADA OPS
                                 group by OPS.EMPRESA,
                                                  OPS.REVENDA,
                                                  OPS.CONTATO,
                                                  OPS.NRO_SOLICITACAO) PECA
                on (OS.EMPRESA = PECA.EMPRESA and OS.REVENDA = PECA.REVENDA and
                    OS.CONTATO = PECA.CONTATO and
                                      OS.NRO_SOLICITACAO = PECA.NRO_SOLICITACAO)
                   left outer Join (select SUM(coalesce(OSS.QUANTIDADE, 0) *
                                                 coalesce(OSS.VAL_UNITARIO, 0)-
                                                coalesce(OSS.VAL_DESCONTO,0)) VALOR,
                                  OSS.EMPRESA,
                                                  OSS.REVENDA,
                                                  OSS.CONTATO,
                                                  OSS.NRO_SOLICITACAO
                                       from OFI_SERVICO_SOLICITADO OSS
                                 group by OSS.EMPRESA,
                                                  OSS.REVENDA,
                                                  OSS.CONTATO,
                                                  OSS.NRO_SOLICITACAO) SERVICO
             on (OS.EMPRESA = SERVICO.EMPRESA and OS.REVENDA = SERVICO.REVENDA and
       OS.CONTATO = SERVICO.CONTATO and
                                  OS.NRO_SOLICITACAO = SERVICO.NRO_SOLICITACAO)
";

                // The same group-or-customer filter is used in the full-value quote query.
                if (pGrupo != 0)
                    sql += @" WHERE EXISTS ( Select CLIENTE from FAT_CLIENTE FCL 
                                                        WHERE OA.CLIENTE_FATURAMENTO = FCL.CLIENTE
                                     and FCL.GRUPO_CLIENTE = " + pGrupo + ")";
                else
                    sql += @" WHERE OA.CLIENTE_FATURAMENTO = " + pCliente;

                // This exclusion comes before the remaining conditions here. Every piece starts
                // with AND, so its position inside the WHERE does not change the result.
                if (pContato > 0 && !consideraContatoAtual)
                    sql += "   AND OA.CONTATO <> " + pContato;

                // Unlike the other full-value queries, this one has no SITUACAO filter. It keeps
                // 'E' and 'R' requests of quotes that are still valid on the processing date, for
                // contacts with no service order.
                sql +=
                    @"
   AND OA.ORIGEM =  'O '
                  and OS.TIPO_SERVICO_OS in ('E', 'R')
                  and not exists
                        (Select OOS.NRO_OS
                               from OFI_ORDEM_SERVICO OOS
                             where OOS.EMPRESA = OA.EMPRESA
                            and OOS.REVENDA = OA.REVENDA
                            and OOS.CONTATO = OA.CONTATO)
                  and OO.DTA_VALIDADE >= " + CNPUtils.DataPSql(pDataProcessamento, Conexao.BancoDados()) + " "
;

                var totalOfiOrca = vlTotal;
                // The unconverted-quote sum is added to everything counted so far.
                vlTotal = Conexao.GetInstance().GetScalar<decimal?>(sql) ?? 0;
                vlTotal = totalOfiOrca + vlTotal;

                // Full-value sum for service orders that came from a quote. It uses the same
                // expression as the workshop full-value query, restricted by EXISTS instead of NOT
                // EXISTS.
                sql =
                    @"select SUM(coalesce(PECA.VALOR,0) +coalesce(SERVICO.VALOR,0)) VALOR
    from OFI_ATENDIMENTO OA
                        inner join OFI_ORDEM_SERVICO OOS
                                     on (OOS.EMPRESA = OA.EMPRESA and OOS.REVENDA = OA.REVENDA and
					OOS.CONTATO = OA.CONTATO)
                       inner join OFI_SOLICITACAO OS
                                     on (OOS.EMPRESA = OS.EMPRESA and OOS.REVENDA = OS.REVENDA and
					OOS.CONTATO = OS.CONTATO)
 
           left outer Join (select SUM(coalesce(OPS.VAL_UNITARIO, 0) *
                                                   coalesce(OPS.QUANTIDADE, 0)-
                                                      coalesce(OPS.VAL_DESCONTO,0)) VALOR,
                                   OPS.EMPRESA,
                                                      OPS.REVENDA,
                                                      OPS.CONTATO,
                                                      OPS.NRO_SOLICITACAO
                                          from OFI_PECA_SOLICITADA OPS
                                     group by OPS.EMPRESA,
                                                      OPS.REVENDA,
                                                      OPS.CONTATO,
                                                      OPS.NRO_SOLICITACAO) PECA
                on (OS.EMPRESA = PECA.EMPRESA and OS.REVENDA = PECA.REVENDA and
                    OS.CONTATO = PECA.CONTATO and
                                      OS.NRO_SOLICITACAO = PECA.NRO_SOLICITACAO)
                   left outer Join (select SUM(coalesce(OSS.QUANTIDADE, 0) *
                                                     coalesce(OSS.VAL_UNITARIO, 0)-
                                                    coalesce(OSS.VAL_DESCONTO,0)) VALOR,
                                  OSS.EMPRESA,
                                                      OSS.REVENDA,
                                                      OSS.CONTATO,
                                                      OSS.NRO_SOLICITACAO
                                          from OFI_SERVICO_SOLICITADO OSS
                                   group by OSS.EMPRESA,
                                                      OSS.REVENDA,
                                                      OSS.CONTATO,
                                                      OSS.NRO_SOLICITACAO) SERVICO
             on (OS.EMPRESA = SERVICO.EMPRESA and OS.REVENDA = SERVICO.REVENDA and
       OS.CONTATO = SERVICO.CONTATO and
                                  OS.NRO_SOLICITACAO = SERVICO.NRO_SOLICITACAO)
";

                // This is the last of the group-or-customer filters; it mirrors the full-value
                // workshop query.
                if (pGrupo != 0)
                    sql += @" WHERE EXISTS ( Select CLIENTE from FAT_CLIENTE FCL 
                                                        WHERE OA.CLIENTE_FATURAMENTO = FCL.CLIENTE
                                                      and FCL.GRUPO_CLIENTE = " + pGrupo + ")";
                else
                    sql += @" WHERE OA.CLIENTE_FATURAMENTO = " + pCliente;

                // These filters match the full-value workshop query, but with EXISTS, so service
                // orders raised from a quote are counted here instead of there.
                sql +=
                    @"   and OA.ORIGEM = 'O'
                   and OA.SITUACAO in (0, 1)
                   and OS.TIPO_SERVICO_OS in ('E', 'R')
                   and exists (Select OO.NRO_ORCAMENTO
                                    from OFI_ORCAMENTO OO
                                  where OO.EMPRESA = OS.EMPRESA
                                        and OO.REVENDA = OS.REVENDA
                                        and OO.CONTATO = OS.CONTATO
                                        and OO.NRO_ORCAMENTO = OS.NRO_ORCAMENTO)
";
                // The current-contact exclusion is applied to the final query as well.
                if (pContato > 0 && !consideraContatoAtual)
                    sql += "   AND OA.CONTATO <> " + pContato;

                var totalOfiOrc = vlTotal;
                // This is the last addition. With every flag 'S', the result is counter + workshop
                // + unconverted quotes + orders raised from quotes.
                vlTotal = Conexao.GetInstance().GetScalar<decimal?>(sql) ?? 0;
                vlTotal = totalOfiOrc + vlTotal;
            }
            }

            // Every query already turns a null result into 0, so this fallback only guards the
            // declared nullable type.
            return vlTotal ?? 0;
        }
    }
}
