/*
 * Builds the SQL behind the workshop panels of a mapping board (billing per month, billing per
 * campaign, scheduled parts, and requested, served and unserved part orders) and loads the rows
 * into a GestaoQuadroMapeamentoItem. Each generator wraps fragments built by its caller (select
 * columns, a where clause that its own "and" lines extend, a user filter) around its own joins,
 * then hands the text to BuscaPreencheItens. That method runs the query through
 * DbContext.ObterLista on the given transaction. Depending on request.TipoConsulta, it either sets
 * a single total in Totais[0] or adds every row to a month column and to the yearly average at
 * Totais[12]. Totais is changed in place, so repeated calls on the same item build on each other,
 * and it must already hold titled month columns plus an entry at index 12.
 */
using System.Linq;
using System.Data.Common;
using System;
using System.Data;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.FENLEMEXComponentes;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Interfaces.CRM;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Oficina;
using System.Transactions;
namespace MelveLin.CRM.Modulo
{
    public partial class CacContatoModulo : BaseModulo, ICacContatoModulo
    {
        #region Gestão de Oficina

        /// <summary>
        /// Fills the billing panel month by month: for each month of request.AnoReferencia it runs
        /// one query that sums the net service value per contact and files the rows in that month's
        /// column. Only service lines with SITUACAO 'N' whose request type is in
        /// SelRegistroTipoServicoFaturamento count. The month is taken from TEMP, the latest
        /// DTA_ENTRADA_SAIDA among the contact's invoice headers with status 'F' that have service
        /// lines, not from the service itself.
        /// </summary>
        private void GerarDadosMapeamentoSQLFaturamento019Geral(GestaoQuadroMapeamentoRequest request, GestaoQuadroMapeamentoItem responseItem, string sqlUsuariosCC, string sqlWhereBasico,
        string sqlCamposBasico, IDbTransaction transaction)
        {
            // Net value of one service line: unit value times quantity minus discount. Example:
            // 150 × 2 − 30 = 270; the SUM adds these per contact group.
            string sqlValor = " ,SUM((OFS.VAL_SERVICO * OFS.QUANTIDADE) - OFS.VAL_DESCONTO) as Valor ";
            // Comma joins tie service line (OFS), requested service (OSS), contact (CC) and
            // request (OST) through the where conditions below. sqlWhereBasico sits right after
            // the from list, so it must open the WHERE clause for the following "and" lines to be
            // valid. This interpolated text is later joined with sqlMesAno and passed to
            // string.Format, which fills the {0} and {1} placeholders that sqlMesAno brings.
            string sqlGeralTotaisPorMes = $@" {sqlCamposBasico}
                                    {sqlValor}
                                        from OFI_SERVICO_OS OFS,
                                             OFI_SERVICO_SOLICITADO OSS,
                                             CAC_CONTATO CC,
                                             OFI_SOLICITACAO OST inner join (  select FMC.EMPRESA,
                                                                                      FMC.REVENDA,
                                                                                      FMC.CONTATO,
                                                                                      MAX(FMC.DTA_ENTRADA_SAIDA)DTA_ENTRADA_SAIDA
                                                                                 from FAT_MOVIMENTO_CAPA FMC,
                                                                                      fat_movimento_servico FMS
                                                                                where FMC.EMPRESA = FMS.EMPRESA
                                                                                  and FMC.REVENDA = FMS.REVENDA
                                                                                  and FMC.NUMERO_NOTA_FISCAL = FMS.NUMERO_NOTA_FISCAL
                                                                                  and FMC.SERIE_NOTA_FISCAL = FMS.SERIE_NOTA_FISCAL
                                                                                  and FMC.TIPO_TRANSACAO = FMS.TIPO_TRANSACAO
                                                                                  and FMC.CONTADOR = FMS.CONTADOR
                                                                                  and FMC.status = 'F'
                                                                             group by FMC.EMPRESA,
                                                                                      FMC.REVENDA,
                                                                                FMC.CONTATO) TEMP on (    TEMP.EMPRESA = OST.EMPRESA
                                                                                                      and TEMP.REVENDA = OST.REVENDA
                                                                                                      and TEMP.CONTATO = OST.CONTATO)
                                    {sqlWhereBasico}
                                             and OFS.EMPRESA = OSS.EMPRESA
                                             and OFS.REVENDA = OSS.REVENDA
                                             and OFS.CONTATO = OSS.CONTATO
                                             and OFS.EMPRESA = CC.EMPRESA
                                             and OFS.REVENDA = CC.REVENDA
                                             and OFS.CONTATO = CC.CONTATO
                                             and OFS.NRO_SOLICITACAO = OSS.NRO_SOLICITACAO
                                             {sqlUsuariosCC}
                                             and OFS.NRO_LANCAMENTO_SOL = OSS.NRO_LANCAMENTO
                                             and OSS.EMPRESA = OST.EMPRESA
                                             and OSS.REVENDA = OST.REVENDA
                                             and OSS.CONTATO = OST.CONTATO
                                             and OSS.NRO_SOLICITACAO = OST.NRO_SOLICITACAO
                                             and {FENLEMEXUtils.AjustaInSelect("OST.TIPO_SERVICO", request.SelRegistroTipoServicoFaturamento, "in", 995, true)}
                                             and OFS.SITUACAO = 'N'";

            // Year and month filter on TEMP.DTA_ENTRADA_SAIDA in two dialects: Oracle extracts
            // them with TO_CHAR and TO_NUMBER, other databases with year() and month(). {0}
            // receives the year and {1} the month in the string.Format call below.
            string sqlMesAno = base.DbContext.IsOracle() ? @" AND TO_NUMBER(TO_CHAR(TEMP.DTA_ENTRADA_SAIDA, 'YYYY')) = {0}
																AND TO_NUMBER(TO_CHAR(TEMP.DTA_ENTRADA_SAIDA, 'MM')) = {1} " :
                                                            @" and year (TEMP.DTA_ENTRADA_SAIDA) = {0}
																																									   and month (TEMP.DTA_ENTRADA_SAIDA) = {1} ";
            // Groups by the contact key (EMPRESA, REVENDA, CONTATO) plus its descriptive columns,
            // so each contact yields one row whose Valor sums all its matching service lines. The
            // situation is grouped through the case expression mapping 'F' to 'Fechado' and
            // anything else to 'Aberto'.
            string sqlGroupTotaisPorMes = @" group by CC.EMPRESA,
                                             CC.REVENDA,
      	                                    CC.CONTATO,
      	                                    CC.DTA_CONTATO,
      	                                    CC.DTA_FECHAMENTO,
      	                                    CC.CLIENTE,
      	                                    case CC.SITUACAO when 'F' then 'Fechado' else 'Aberto' end,
      	                                    CC.ATIVO_PASSIVO,
      	                                    CC.TIPO_REVISAO_SERVICO,
      	                                    CC.USUARIO_ENCAMINHADO_ORIGINAL";

            // Twelve separate queries, one per calendar month. Each passes its month as
            // mesProcessamento so that in monthly mode the rows land in that month's column.
            // Example: for mes 3 the filter compares the year with AnoReferencia and the month
            // with 3.
            for (int mes = 1; mes <= 12; mes++)
            {
                // acumulaPorValor: true makes BuscaPreencheItens add each row's Valor instead of
                // 1.
                BuscaPreencheItens(string.Format(sqlGeralTotaisPorMes + sqlMesAno + sqlGroupTotaisPorMes, request.AnoReferencia, mes), request, responseItem,
                acumulaPorValor: true, mesProcessamento: mes, transaction: transaction);
            }
        }

        /// <summary>
        /// Fills the billing-by-campaign panel for the reference month only, summing net service
        /// value per campaign description. The campaign comes from the contact this one was
        /// transferred from (CC's *_ORIGEM_TRANS columns to CCX, then CCX.CAMPANHA to
        /// CAC_CAMPANHA). The same service, request-type and SITUACAO 'N' filters as the yearly
        /// query apply, but the month test is a date range on TEMP.DTA_ENTRADA_SAIDA.
        /// </summary>
        private void GerarDadosMapeamentoSQLFaturamento019Campanha(GestaoQuadroMapeamentoRequest request, GestaoQuadroMapeamentoItem responseItem, string sqlUsuariosCC, string sqlWhereBasico, IDbTransaction transaction)
        {
            // First day of the reference month at midnight; MesReferencia outside 1 to 12 makes
            // the constructor throw ArgumentOutOfRangeException. The end bound is derived with
            // UltimoDia, and both bounds pass through PrimeiraHora or UltimaHora and
            // PreparaSqlGravaData before entering the SQL.
            DateTime dtaProcessamento = new DateTime(request.AnoReferencia, request.MesReferencia, 1, 0, 0, 0, DateTimeKind.Local);
            DateTime dtaFimProcessamento = dtaProcessamento.UltimoDia();

            // The where clause requires CCA.DES_CAMPANHA to be non-null, so only contacts whose
            // origin contact links to a campaign with a description are counted. Each result row
            // is one campaign with its summed VALOR.
            string sqlGeralCampanha = $@" select coalesce(CCA.DES_CAMPANHA,'ZZZZZZZZZZZZ') CAMPANHA,
                                         coalesce(CCA.DES_CAMPANHA,'SEM CAMPANHA') DES_CAMPANHA,
                                         SUM((OFS.VAL_SERVICO * OFS.QUANTIDADE) - OFS.VAL_DESCONTO) VALOR
                                    from OFI_SERVICO_OS OFS,
                                         OFI_SERVICO_SOLICITADO OSS,
                                         CAC_CONTATO CC left outer join CAC_CONTATO CCX on  (    CCX.EMPRESA = CC.EMPRESA_ORIGEM_TRANS
                                                                                             and CCX.REVENDA = CC.REVENDA_ORIGEM_TRANS
                                                                                             and CCX.CONTATO = CC.CONTATO_ORIGEM_TRANS)
                                                        left outer join CAC_CAMPANHA CCA on (    CCA.EMPRESA = CCX.EMPRESA
                                                                                             and CCA.CAMPANHA = CCX.CAMPANHA),
                                         OFI_SOLICITACAO OST inner join (select FMC.EMPRESA,
                                                                                FMC.REVENDA,
                                                                                FMC.CONTATO,
                                                                                MAX(FMC.DTA_ENTRADA_SAIDA) DTA_ENTRADA_SAIDA
                                                                           from FAT_MOVIMENTO_CAPA FMC,
                                                                                fat_movimento_servico FMS
                                                                          where FMC.EMPRESA = FMS.EMPRESA
                                                                            and FMC.REVENDA = FMS.REVENDA
                                                                            and FMC.NUMERO_NOTA_FISCAL = FMS.NUMERO_NOTA_FISCAL
                                                                    		and FMC.SERIE_NOTA_FISCAL = FMS.SERIE_NOTA_FISCAL
                                                                    		and FMC.TIPO_TRANSACAO = FMS.TIPO_TRANSACAO
                                                                    		and FMC.CONTADOR = FMS.CONTADOR
                                                                    		and FMC.status = 'F'
                                                                    	  group by FMC.EMPRESA,
                                                                                   FMC.REVENDA,
                                                                                   FMC.CONTATO)TEMP on (    TEMP.EMPRESA = OST.EMPRESA
                                                                                                        and TEMP.REVENDA = OST.REVENDA
                                                                                                        and TEMP.CONTATO = OST.CONTATO
                                                                        )
                                     {sqlWhereBasico}
                                     and OFS.EMPRESA = OSS.EMPRESA
                                     and OFS.REVENDA = OSS.REVENDA
                                     and OFS.CONTATO = OSS.CONTATO
                                     and OFS.EMPRESA = CC.EMPRESA
                                     and OFS.REVENDA = CC.REVENDA
                                     and OFS.CONTATO = CC.CONTATO                                     
                                     {sqlUsuariosCC}                                     
                                     and OFS.NRO_SOLICITACAO = OSS.NRO_SOLICITACAO
                                     and OFS.NRO_LANCAMENTO_SOL = OSS.NRO_LANCAMENTO
                                     and OSS.EMPRESA = OST.EMPRESA
                                     and OSS.REVENDA = OST.REVENDA
                                     and OSS.CONTATO = OST.CONTATO
                                     and OSS.NRO_SOLICITACAO = OST.NRO_SOLICITACAO
                                     and {FENLEMEXUtils.AjustaInSelect("OST.TIPO_SERVICO", request.SelRegistroTipoServicoFaturamento, "in", 995, true)}
                                     and OFS.SITUACAO = 'N'
                                     and CCA.DES_CAMPANHA is not null
                                     and TEMP.DTA_ENTRADA_SAIDA between {FENLEMEXUtils.PreparaSqlGravaData(dtaProcessamento.PrimeiraHora())} and {FENLEMEXUtils.PreparaSqlGravaData(dtaFimProcessamento.UltimaHora())}
                                group by coalesce(CCA.DES_CAMPANHA,'ZZZZZZZZZZZZ'),
                                         coalesce(CCA.DES_CAMPANHA,'SEM CAMPANHA') ";

            // This query selects no DtaContato column, so in monthly mode the rows are placed in
            // the column of the reference month.
            BuscaPreencheItens(sqlGeralCampanha, request, responseItem, acumulaPorValor: true, mesProcessamento: request.MesReferencia, transaction: transaction);
        }
        /// <summary>
        /// Collects contacts with ORIGEM 'O' whose origin contact (CONTATO_ORIGEM, same EMPRESA and
        /// REVENDA) has a pending part in OFI_PECA_PENDENTE and a service record in OFI_ATENDIMENTO
        /// with SITUACAO other than 8. sqlGeralCampanhaClienteAgendou is appended last, so it must
        /// be a fragment that can follow the where conditions.
        /// </summary>
        private void GerarDadosMapeamentoSQLAgendadosPecas037(GestaoQuadroMapeamentoRequest request, GestaoQuadroMapeamentoItem responseItem, string sqlUsuariosCC, string sqlGeralCampanhaClienteAgendou, string sqlCamposBasico, string sqlWhereBasico, IDbTransaction transaction)
        {
            // Aliased as DtaContato because BuscaPreencheItens reads item.DtaContato to choose the
            // month column when no month is fixed.
            string sqlCamposData = " ,CC.DTA_CONTATO as DtaContato ";

            // The IN subquery is correlated: CAC.CONTATO = CC.CONTATO_ORIGEM plus the
            // EMPRESA/REVENDA match pin it to the outer contact's origin, so the test holds only
            // when that origin contact meets both joins.
            string sqlGeralWhereBasico = $@" {sqlCamposBasico}
                              {sqlCamposData}             
                              from CAC_CONTATO CC
                              {sqlWhereBasico}
                              and CC.ORIGEM = 'O'
                              and CC.CONTATO_ORIGEM in (select CAC.CONTATO
                                                          from CAC_CONTATO CAC, OFI_ATENDIMENTO OFI, OFI_PECA_PENDENTE PECA
                                                         where CAC.EMPRESA = PECA.EMPRESA
                                                           and CAC.REVENDA = PECA.REVENDA
                                                           and CAC.CONTATO = PECA.CONTATO
                                                           and CAC.EMPRESA = OFI.EMPRESA
                                                           and CAC.REVENDA = OFI.REVENDA
                                                           and CAC.CONTATO = OFI.CONTATO
                                                           and OFI.SITUACAO <> 8
                                                           and CAC.EMPRESA = CC.EMPRESA
                                                           and CAC.REVENDA = CC.REVENDA
                                                           and CAC.CONTATO = CC.CONTATO_ORIGEM)
                              {sqlUsuariosCC}
                              {sqlGeralCampanhaClienteAgendou} ";

            // mesProcessamento: null sends monthly requests to the branch that picks the column
            // from each row's DtaContato. acumulaPorValor stays null, so each row counts as 1.
            BuscaPreencheItens(sqlGeralWhereBasico, request, responseItem, mesProcessamento: null, transaction: transaction);
        }

        /// <summary>
        /// Lists service orders whose contact (same EMPRESA, REVENDA, CONTATO) has at least one
        /// requested part with SITUACAO other than 1 or 2. The part test is correlated by contact,
        /// not by order number. The inner join to CAC_CONTATO lets the shared sqlWhereBasico filter
        /// on CC.
        /// </summary>
        private void GerarDadosMapeamentoSQLItensSolicitados046(GestaoQuadroMapeamentoRequest request, GestaoQuadroMapeamentoItem responseItem, string sqlCamposBasico, string sqlWhereBasico, IDbTransaction transaction)
        {
            // Each order is dated by its DTA_ENCERRAMENTO, so without a fixed month it is filed
            // under the month of that date.
            string sqlCamposData = " ,OOS.DTA_ENCERRAMENTO as DtaContato ";

            string sqlGeralWhereBasico = $@" {sqlCamposBasico}
                              {sqlCamposData}             
                              from OFI_ORDEM_SERVICO OOS
                              inner join CAC_CONTATO CC on (    OOS.EMPRESA = CC.EMPRESA
                                                            and OOS.REVENDA = CC.REVENDA
                                                            and OOS.CONTATO = CC.CONTATO)
                              {sqlWhereBasico}
                              and exists (select OPS.EMPRESA
                                            from OFI_PECA_SOLICITADA OPS
                                           where OPS.SITUACAO not in (1, 2)
                                             and OOS.EMPRESA = OPS.EMPRESA
                                             and OOS.REVENDA = OPS.REVENDA
                                             and OOS.CONTATO = OPS.CONTATO) ";

            BuscaPreencheItens(sqlGeralWhereBasico, request, responseItem, mesProcessamento: null, transaction: transaction);
        }

        /// <summary>
        /// Lists service orders whose contact has at least one requested part with SITUACAO other
        /// than 1 or 2, and none of those parts with QUANTIDADE different from QTD_ALOCADA. Run
        /// with the same fragments, its rows and those of GerarDadosMapeamentoSQLNaoAtendidos045
        /// split the rows of GerarDadosMapeamentoSQLItensSolicitados046 without overlap. A null
        /// QUANTIDADE or QTD_ALOCADA makes the &lt;&gt; test unknown, so such a part never marks
        /// its order as not served.
        /// </summary>
        private void GerarDadosMapeamentoSQLAtendidos047(GestaoQuadroMapeamentoRequest request, GestaoQuadroMapeamentoItem responseItem, string sqlCamposBasico, string sqlWhereBasico, IDbTransaction transaction)
        {
            string sqlCamposData = " ,OOS.DTA_ENCERRAMENTO as DtaContato ";

            string sqlGeralWhereBasico = $@" {sqlCamposBasico}
                             {sqlCamposData}             
                              from OFI_ORDEM_SERVICO OOS
                              inner join CAC_CONTATO CC on (    OOS.EMPRESA = CC.EMPRESA
                                                            and OOS.REVENDA = CC.REVENDA
                                                            and OOS.CONTATO = CC.CONTATO)
                              {sqlWhereBasico}
                              and not exists (select OPS.EMPRESA
                                                from OFI_PECA_SOLICITADA OPS
                                               where OPS.SITUACAO not in (1, 2)
                                                 and OOS.EMPRESA = OPS.EMPRESA
                                                 and OOS.REVENDA = OPS.REVENDA
                                                 and OOS.CONTATO = OPS.CONTATO
                                                 and OPS.QUANTIDADE <> OPS.QTD_ALOCADA)
                                                 and exists (select OPS1.EMPRESA 
                                                               from OFI_PECA_SOLICITADA OPS1
                                                              where OPS1.SITUACAO not in (1, 2)
                                                                and OOS.EMPRESA = OPS1.EMPRESA
                                                                and OOS.REVENDA = OPS1.REVENDA
                                                                and OOS.CONTATO = OPS1.CONTATO) ";

            BuscaPreencheItens(sqlGeralWhereBasico, request, responseItem, mesProcessamento: null, transaction: transaction);
        }

        /// <summary>
        /// Lists service orders whose contact has at least one requested part outside SITUACAO 1
        /// and 2 that is not fully allocated, dated by DTA_ENCERRAMENTO. The test is an EXISTS, so
        /// several qualifying parts never multiply an order's row. The transaction parameter is
        /// optional here and is passed to ObterLista as given.
        /// </summary>
        private void GerarDadosMapeamentoSQLNaoAtendidos045(string sqlCamposBasico, string sqlWhereBasico, GestaoQuadroMapeamentoRequest request, GestaoQuadroMapeamentoItem responseItem, IDbTransaction transaction = null)
        {
            string sqlCamposData = " ,OOS.DTA_ENCERRAMENTO as DtaContato ";

            // These are orders with at least one requested part, in a status other than 1 or 2,
            // whose QUANTIDADE differs from QTD_ALOCADA.
            string sqlGeralWhereBasico = $@" {sqlCamposBasico}
                             {sqlCamposData}             
                              from OFI_ORDEM_SERVICO OOS
                              inner join CAC_CONTATO CC on (    OOS.EMPRESA = CC.EMPRESA
                                                            and OOS.REVENDA = CC.REVENDA
                                                            and OOS.CONTATO = CC.CONTATO)
                              {sqlWhereBasico}
                              and exists (select OPS.EMPRESA
                                                from OFI_PECA_SOLICITADA OPS
                                               where OPS.SITUACAO not in (1, 2)
                                                 and OOS.EMPRESA = OPS.EMPRESA
                                                 and OOS.REVENDA = OPS.REVENDA
                                                 and OOS.CONTATO = OPS.CONTATO
                                                 and OPS.QUANTIDADE <> OPS.QTD_ALOCADA) ";

            BuscaPreencheItens(sqlGeralWhereBasico, request, responseItem, mesProcessamento: null, transaction: transaction);
        }

        /// <summary>
        /// Runs a query and files its rows into responseItem.Totais according to
        /// request.TipoConsulta. acumulaPorValor matters only by being null or not: any non-null
        /// value, false included, adds each row's Valor, while null adds 1 per row and turns the
        /// total into a count. mesProcessamento fixes the month column in monthly mode; without it
        /// each row's DtaContato chooses the column.
        /// </summary>
        private void BuscaPreencheItens(string sql, GestaoQuadroMapeamentoRequest request, GestaoQuadroMapeamentoItem responseItem, bool? acumulaPorValor = null, int? mesProcessamento = null, IDbTransaction transaction = null)
        {
            // request is handed to ObterLista along with the SQL, and the branches below read
            // Valor and DtaContato from the resulting models.
            var listaItens = base.DbContext.ObterLista<GestaoQuadroMapeamentoItemTotalModel>(sql, request, transaction);

            // TOTAL mode ignores acumulaPorValor and mesProcessamento: Totais[0] receives the row
            // count, and a later call replaces both its Total and its Itens instead of adding to
            // them. Example: 7 rows give Total "7".
            if (request.TipoConsulta == EnumGestaoQuadroMapeamentoTipoColuna.TOTAL)
            {
                var itemTotal = responseItem.Totais[0];
                itemTotal.Total = listaItens.Count.ToString();
                // ToList copies the rows into a new list, so Itens does not share the list
                // returned by ObterLista.
                itemTotal.Itens = listaItens.ToList();
            }
            else if (request.TipoConsulta == EnumGestaoQuadroMapeamentoTipoColuna.MENSAL && mesProcessamento != null)
            {
                // The column is found by comparing its Titulo with the month name from NomeMes,
                // case-insensitively through ToUpper. If no title matches, Find returns null and
                // the first row then throws a NullReferenceException. With no rows the loop leaves
                // the column untouched.
                var itemTotal = responseItem.Totais.Find(itemTotal => itemTotal.Titulo.ToUpper() == mesProcessamento.Value.NomeMes().ToUpper());

                for (int i = 0; i < listaItens.Count; i++)
                {
                    var item = listaItens[i];

                    // Example: a billing row with Valor 270 adds 270; a row in a counting call
                    // adds 1.
                    decimal valor = acumulaPorValor != null ? item.Valor : 1;

                    // Total is kept as a string, so each step parses it with ToDecimal, adds, and
                    // writes it back. Rows build on whatever the column already held from earlier
                    // calls.
                    itemTotal.Total = (itemTotal.Total.ToDecimal() + valor).ToString();

                    itemTotal.Itens.Add(item);
                    // Totais[12] is the yearly average column. Each item adds its own share
                    // divided by 12, so the items of every monthly call feed it. Example: three
                    // items worth 100, 200 and 300 add 600 / 12 = 50.
                    responseItem.Totais[12].Total = (responseItem.Totais[12].Total.ToDecimal() + valor / 12).ToString();
                }
            }
            else
            {
                // Reached for monthly requests without mesProcessamento and for any TipoConsulta
                // other than TOTAL and MENSAL. Each row picks its own column from
                // DtaContato.Month, so the rows of one query can spread over several months.
                // Example: contacts dated in March and July add to those two columns.
                for (int i = 0; i < listaItens.Count; i++)
                {
                    var item = listaItens[i];
                    // Only the month of DtaContato is used and the year is not checked here, so
                    // rows with the same month in different years land in the same column. An
                    // unmatched title leaves itemTotal null and the next line throws.
                    var itemTotal = responseItem.Totais.Find(itemTotal => itemTotal.Titulo.ToUpper() == item.DtaContato.Month.NomeMes().ToUpper());
                    // The generators that reach this branch leave acumulaPorValor null, so each
                    // row adds 1 to its month and 1/12 to Totais[12]. Example: 6 rows in May add 6
                    // to May and 0.5 to the average.
                    decimal valor = acumulaPorValor != null ? item.Valor : 1;

                    itemTotal.Total = (itemTotal.Total.ToDecimal() + valor).ToString();

                    itemTotal.Itens.Add(item);
                    responseItem.Totais[12].Total = (responseItem.Totais[12].Total.ToDecimal() + valor / 12).ToString();
                }
            }
        }

        #endregion
    }
}
