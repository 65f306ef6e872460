/*
 * Queries invoiced sales items for the dashboard charts and reshapes the results. Two SQL builders
 * share one FROM/WHERE core: invoiced sales and returns, limited by the filter's company/branch
 * keys, a date range, one vendor and a client list, with returns made negative. One of them groups
 * per client and month for the listed clients, and the other totals every client outside that
 * list. ListaCodigosClientes turns the comma-separated client string into the numeric list both
 * queries embed. The balcão/oficina share sums the general report by origin and feeds two pie
 * charts, while the detail methods fix a filter to the month of filtro.Data and narrow the
 * detailed rows in memory.
 */
using MelveLin.DTO.Models.VEP;
using MelveLin.DTO.Results.Fabrica.RENNOTIA;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Extensions;
using MelveLin.Utils.Model;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace MelveLin.Application.VEP.Modulo
{
    public partial class GraficosRelatoriosModulo : BaseModulo
    {
        /// <summary>
        /// Returns one row per transaction type, year-month and client for the clients listed in
        /// clientes. Only invoices whose resolved vendor is codigoVendedor and whose resolved
        /// contact has ORIGEM 'P' count. A client with both sales and returns in the same month
        /// yields two rows, one positive and one negative, so a net monthly figure is the sum of
        /// both rows.
        /// </summary>
        public List<RelatorioTopDez> ConsultaRelatorioFaturamentoTop10(FiltroRelatorioGraficosModel dadosPesquisa, string clientes, long codigoVendedor)
        {
            // The engine flag picks the year-month expression below. Through the db tag it also
            // picks the date-literal syntax that CNPUtils.DataPSql writes for the BETWEEN bounds.
            bool isSqlServer = DbContext.IsSqlServer();
            string db = isSqlServer ? "SQLSERVER" : "ORACLE";

            // ValorTotal is the item totals minus discounts, with null discounts counted as 0, and
            // LucroBruto also subtracts the summed average cost; both flip sign for type 'E'.
            // Example: a sale group with items 1000, discounts 50 and cost 600 gives 950 and 350,
            // while a return group with 200, no discount and cost 120 gives -200 and -80. Contact,
            // department and vendor are taken from the original document through
            // FATOPERACAO_ORIGINAL when there is one, else from the invoice, via COALESCE. Because
            // the vendor and contact tests sit in WHERE, rows whose left joins found nothing drop
            // out.
            string qRelatoriosGraficos = $" SELECT TT.TIPO, " +
                                        $"CASE WHEN TT.TIPO = 'S' " +
                                        $"THEN (SUM(FMI.VAL_TOTAL_REAL_ITEM) - SUM(COALESCE(FMI.VAL_DESCONTO, 0))) " +
                                        $"ELSE (SUM(FMI.VAL_TOTAL_REAL_ITEM) - SUM(COALESCE(FMI.VAL_DESCONTO, 0))) *-1 END {nameof(RelatorioTopDez.ValorTotal)}, " +
                                        $"CASE WHEN TT.TIPO = 'S' " +
                                        $"THEN ((SUM(FMI.VAL_TOTAL_REAL_ITEM) - SUM(COALESCE(FMI.VAL_DESCONTO, 0))) - SUM(FMI.VAL_CUSTO_MEDIO)) " +
                                        $"ELSE ((SUM(FMI.VAL_TOTAL_REAL_ITEM) - SUM(COALESCE(FMI.VAL_DESCONTO, 0))) - SUM(FMI.VAL_CUSTO_MEDIO)) *-1 END {nameof(RelatorioTopDez.LucroBruto)}, " +
                                        $"FC.CLIENTE as {nameof(RelatorioTopDez.Cliente)}, " +
                                        $"FC.NOME as {nameof(RelatorioTopDez.Nome)}, " +
                                        $"{(isSqlServer ? " CONCAT(YEAR(FMC.DTA_ENTRADA_SAIDA), FORMAT(FMC.DTA_ENTRADA_SAIDA, 'MM')) AnoMes " : " TO_CHAR(FMC.DTA_ENTRADA_SAIDA, 'YYYY') || TO_CHAR(FMC.DTA_ENTRADA_SAIDA, 'MM') AnoMes ")} " +
                                        $" FROM FAT_MOVIMENTO_ITEM FMI, " +
                                        $"  FAT_MOVIMENTO_CAPA FMC " +
                                        $" LEFT JOIN FAT_MOVIMENTO_CAPA FMCO " +
                                        $"   ON FMCO.FATOPERACAO = FMC.FATOPERACAO_ORIGINAL " +
                                        $"  AND FMCO.EMPRESA = FMC.EMPRESA " +
                                        $"  AND FMCO.REVENDA = FMC.REVENDA " +
                                        $" LEFT JOIN CAC_CONTATO CAC " +
                                        $"   ON (CAC.EMPRESA = COALESCE(FMCO.EMPRESA, FMC.EMPRESA) " +
                                        $"  AND CAC.REVENDA = COALESCE(FMCO.REVENDA, FMC.REVENDA) " +
                                        $"  AND CAC.CONTATO = COALESCE(FMCO.CONTATO, FMC.CONTATO)) " +
                                        $" LEFT JOIN GER_DEPARTAMENTO GD " +
                                        $"   ON (GD.EMPRESA = COALESCE(FMCO.EMPRESA, FMC.EMPRESA) " +
                                        $"  AND GD.REVENDA = COALESCE(FMCO.REVENDA, FMC.REVENDA) " +
                                        $"  AND GD.DEPARTAMENTO = COALESCE(FMCO.DEPARTAMENTO , FMC.DEPARTAMENTO)) " +
                                        $" LEFT JOIN FAT_VENDEDOR FV " +
                                        $"   ON (FV.EMPRESA = COALESCE(FMCO.EMPRESA, FMC.EMPRESA) " +
                                        $"  AND FV.REVENDA = COALESCE(FMCO.REVENDA, FMC.REVENDA) " +
                                        $"  AND FV.USUARIO = COALESCE(FMCO.USUARIO, FMC.USUARIO)), " +
                                        $"  PEC_ITEM_ESTOQUE PIE, " +
                                        $"  FAT_TIPO_TRANSACAO TT, " +
                                        $"  FAT_CLIENTE FC " +
                                        $" WHERE FMC.EMPRESA = FMI.EMPRESA " +
                                        $"  AND FMC.REVENDA = FMI.REVENDA " +
                                        $"  AND FMC.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL " +
                                        $"  AND FMC.SERIE_NOTA_FISCAL = FMI.SERIE_NOTA_FISCAL " +
                                        $"  AND FMC.TIPO_TRANSACAO = FMI.TIPO_TRANSACAO " +
                                        $"  AND FMC.CONTADOR = FMI.CONTADOR " +
                                        $"  AND FMI.EMPRESA = PIE.EMPRESA " +
                                        $"  AND FMI.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE " +
                                        $"  AND FMC.TIPO_TRANSACAO = TT.TIPO_TRANSACAO " +
                                        $"  AND FMC.STATUS = 'F' " +
                                        $"  AND ({funcoesGerais.SQLChaveCompostaCNPUtilsV2(dadosPesquisa.DadosConsulta.Bandeiras, "FMC.EMPRESA;FMC.REVENDA", ".", ",", "")})" +
                                        $"  AND PIE.TIPO_INDUSTRIALIZACAO IS NULL " +
                                        $"  AND ((TT.TIPO = 'S' " +
                                        $"  AND TT.SUBTIPO_TRANSACAO IN ('N', 'I'))" +
                                        $"   OR (TT.TIPO = 'E' " +
                                        $"  AND TT.SUBTIPO_TRANSACAO = 'D'))" +
                                        $"  AND FC.CLIENTE = FMC.CLIENTE " +
                                        $"  AND FMC.DTA_ENTRADA_SAIDA BETWEEN {CNPUtils.DataPSql(dadosPesquisa.DataInicial, db)} " +
                                        $"  AND {CNPUtils.DataPSql(dadosPesquisa.DataFinal, db)} " +
                                        $"  AND FV.VENDEDOR = {codigoVendedor} " +
                                        $"  AND FC.CLIENTE IN ( {ListaCodigosClientes(clientes)} ) " +
                                        $"  AND CAC.ORIGEM = 'P' " +
                                        $"  GROUP BY TT.TIPO," +
                                        $"  {(isSqlServer ? $" CONCAT(YEAR(FMC.DTA_ENTRADA_SAIDA), " +
                                                            $"FORMAT(FMC.DTA_ENTRADA_SAIDA, 'MM')), " :
                                                            $" TO_CHAR(FMC.DTA_ENTRADA_SAIDA, 'YYYY') " +
                                                            $"|" +
                                                            $"| TO_CHAR(FMC.DTA_ENTRADA_SAIDA, 'MM'), ")}" +
                                        $"  FC.CLIENTE," +
                                        $"  FC.NOME" +
                                        $"  ORDER BY AnoMes, ValorTotal, Cliente ";

            // ObterLista maps columns to RelatorioTopDez by alias, and most aliases come from
            // nameof. AnoMes and the ORDER BY names are literal text, so renaming those properties
            // means editing the SQL too. In the Oracle GROUP BY, the "|" and "| " literals join
            // into ||, which keeps the grouped expression identical to the selected AnoMes. Rows
            // arrive ordered by year-month, then ascending ValorTotal, then client.
            return DbContext.ObterLista<RelatorioTopDez>(qRelatoriosGraficos);
        }

        /// <summary>
        /// Gives the vendor's sales and returns for every client not in clientes. It uses the same
        /// joins and filters as ConsultaRelatorioFaturamentoTop10 but groups only by transaction
        /// type. WHERE admits only types 'S' and 'E', so at most two rows come back: one 'S' row
        /// with positive totals and one 'E' row with negated totals.
        /// </summary>
        public List<RelatorioFaturamentoTop> ConsultaRelatorioTopClientesVendedor(FiltroRelatorioGraficosModel dadosPesquisa, string clientes, long codigoVendedor)
        {
            // Same engine switch as the per-client query; here db only feeds the date literals.
            bool isSqlServer = DbContext.IsSqlServer();
            string db = isSqlServer ? "SQLSERVER" : "ORACLE";

            // The SELECT has no client or month column, so the sums cover the whole date range.
            // ValorTotal and LucroBruto use the same formulas and sign flip as the per-client
            // query, so the two results can be added for the listed clients and everyone else.
            string qRelatoriosGraficos = $"SELECT TT.TIPO, " +
                                        $"CASE WHEN TT.TIPO = 'S' " +
                                        $"THEN (SUM(FMI.VAL_TOTAL_REAL_ITEM) - SUM(COALESCE(FMI.VAL_DESCONTO, 0))) " +
                                        $"ELSE (SUM(FMI.VAL_TOTAL_REAL_ITEM) - SUM(COALESCE(FMI.VAL_DESCONTO, 0))) *-1 END {nameof(RelatorioFaturamentoTop.ValorTotal)}, " +
                                        $"CASE WHEN TT.TIPO = 'S' " +
                                        $"THEN ((SUM(FMI.VAL_TOTAL_REAL_ITEM) - SUM(COALESCE(FMI.VAL_DESCONTO, 0))) - SUM(FMI.VAL_CUSTO_MEDIO)) " +
                                        $"ELSE ((SUM(FMI.VAL_TOTAL_REAL_ITEM) - SUM(COALESCE(FMI.VAL_DESCONTO, 0))) - SUM(FMI.VAL_CUSTO_MEDIO)) *-1 END {nameof(RelatorioFaturamentoTop.LucroBruto)}" +
                                        $" FROM FAT_MOVIMENTO_ITEM FMI, " +
                                        $" FAT_MOVIMENTO_CAPA FMC " +
                                        $"LEFT JOIN FAT_MOVIMENTO_CAPA FMCO " +
                                        $"  ON FMCO.FATOPERACAO = FMC.FATOPERACAO_ORIGINAL " +
                                        $" AND FMCO.EMPRESA = FMC.EMPRESA" +
                                        $"     AND FMCO.REVENDA = FMC.REVENDA " +
                                        $"LEFT JOIN CAC_CONTATO CAC" +
                                        $"  ON (CAC.EMPRESA = COALESCE(FMCO.EMPRESA, FMC.EMPRESA)" +
                                        $" AND CAC.REVENDA = COALESCE(FMCO.REVENDA, FMC.REVENDA)" +
                                        $" AND CAC.CONTATO = COALESCE(FMCO.CONTATO, FMC.CONTATO)) " +
                                        $"LEFT JOIN GER_DEPARTAMENTO GD" +
                                        $"  ON (GD.EMPRESA = COALESCE(FMCO.EMPRESA , FMC.EMPRESA)" +
                                        $" AND GD.REVENDA = COALESCE(FMCO.REVENDA, FMC.REVENDA)" +
                                        $" AND GD.DEPARTAMENTO = COALESCE(FMCO.DEPARTAMENTO, FMC.DEPARTAMENTO)) " +
                                        $"LEFT JOIN FAT_VENDEDOR FV" +
                                        $"  ON (FV.EMPRESA = COALESCE(FMCO.EMPRESA, FMC.EMPRESA)" +
                                        $" AND FV.REVENDA = COALESCE(FMCO.REVENDA, FMC.REVENDA)" +
                                        $" AND FV.USUARIO = COALESCE(FMCO.USUARIO, FMC.USUARIO)), " +
                                        $" PEC_ITEM_ESTOQUE PIE, " +
                                        $" FAT_TIPO_TRANSACAO TT, " +
                                        $" FAT_CLIENTE FC " +
                                        $"WHERE FMC.EMPRESA = FMI.EMPRESA" +
                                        $"  AND FMC.REVENDA = FMI.REVENDA" +
                                        $"  AND FMC.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL" +
                                        $"  AND FMC.SERIE_NOTA_FISCAL = FMI.SERIE_NOTA_FISCAL" +
                                        $"  AND FMC.TIPO_TRANSACAO = FMI.TIPO_TRANSACAO " +
                                        $"  AND FMC.CONTADOR = FMI.CONTADOR" +
                                        $"  AND FMI.EMPRESA = PIE.EMPRESA" +
                                        $"  AND FMI.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE" +
                                        $"  AND FMC.TIPO_TRANSACAO = TT.TIPO_TRANSACAO" +
                                        $"  AND FMC.STATUS = 'F' " +
                                        $"  AND ({funcoesGerais.SQLChaveCompostaCNPUtilsV2(dadosPesquisa.DadosConsulta.Bandeiras, "FMC.EMPRESA;FMC.REVENDA", ".", ",", "")})" +
                                        $"  AND PIE.TIPO_INDUSTRIALIZACAO IS NULL " +
                                        $"  AND ((TT.TIPO = 'S' " +
                                        $"  AND TT.SUBTIPO_TRANSACAO IN ('N', 'I'))" +
                                        $"   OR (TT.TIPO = 'E' " +
                                        $"  AND TT.SUBTIPO_TRANSACAO = 'D'))" +
                                        $"  AND FC.CLIENTE = FMC.CLIENTE" +
                                        $"  AND FMC.DTA_ENTRADA_SAIDA BETWEEN {CNPUtils.DataPSql(dadosPesquisa.DataInicial, db)}" +
                                        $"  AND {CNPUtils.DataPSql(dadosPesquisa.DataFinal, db)}" +
                                        $"  AND FV.VENDEDOR = {codigoVendedor}" +
                                        $"  AND FC.CLIENTE NOT IN ({ListaCodigosClientes(clientes)})" +
                                        $"  AND CAC.ORIGEM = 'P' " +
                                        $"GROUP BY TT.TIPO";

            return DbContext.ObterLista<RelatorioFaturamentoTop>(qRelatoriosGraficos);
        }
        /// <summary>
        /// Normalizes the comma-separated client codes into the text placed inside IN or NOT IN.
        /// Null becomes an empty string, and blank pieces are dropped. Each remaining piece is
        /// trimmed and parsed as a long with the invariant culture, so only integers reach the SQL
        /// and anything else throws FormatException or OverflowException. Example: " 12, 7,,30 "
        /// gives "12,7,30", and null or "," gives "".
        /// </summary>
        private static string ListaCodigosClientes(string clientes)
        {
            IEnumerable<long> codigos = (clientes ?? string.Empty)
                .Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                .Select(c => long.Parse(c, NumberStyles.Integer, CultureInfo.InvariantCulture));
            // Select is lazy, so the parsing, and any exception from it, actually happens inside
            // string.Join.
            return string.Join(",", codigos);
        }
        /// <summary>
        /// Lists vendors whose department has IDENTIFICACAO 'B' or 'T' within the filter's
        /// company/branch keys, sorted by department name and then vendor name. When
        /// DadosConsulta.Vendedor has text, a second composite-key clause on company, branch and
        /// vendor narrows the list to those vendors. A null or empty value leaves that clause off.
        /// </summary>
        private List<Vendedores> BuscaVendedores(FiltroRelatorioGraficosModel dadosPesquisa)
        {
            // ORDER BY refers to the NomeDepartamento alias as literal text, while the SELECT
            // builds it with nameof, so renaming the property breaks the sort. Both engines accept
            // a column alias in ORDER BY.
            string qBuscarVendedores = $"SELECT FV.VENDEDOR as {nameof(Vendedores.Vendedor)}," +
                                      $"  FV.NOME as {nameof(Vendedores.Nome)}, " +
                                      $"  GD.NOME as {nameof(Vendedores.NomeDepartamento)}," +
                                      $"  GD.IDENTIFICACAO " +
                                      $"FROM FAT_VENDEDOR FV," +
                                      $"     GER_DEPARTAMENTO GD " +
                                      $"WHERE GD.EMPRESA = FV.EMPRESA" +
                                      $"  AND GD.REVENDA = FV.REVENDA" +
                                      $"  AND GD.DEPARTAMENTO = FV.DEPARTAMENTO" +
                                      $"  AND GD.IDENTIFICACAO IN ('B', 'T')" +
                                      $"  AND ({funcoesGerais.SQLChaveCompostaCNPUtilsV2(dadosPesquisa.DadosConsulta.Bandeiras, "FV.EMPRESA;FV.REVENDA", ".", ",", "")}) " +
                                      $"  {(!string.IsNullOrEmpty(dadosPesquisa.DadosConsulta.Vendedor) ? $" AND {funcoesGerais.SQLChaveCompostaCNPUtilsV2(dadosPesquisa.DadosConsulta.Vendedor, "FV.EMPRESA;FV.REVENDA;FV.VENDEDOR", ".", ",", "")} " : string.Empty)}" +
                                      $"  ORDER BY NomeDepartamento, FV.NOME";

            // The aliases match Vendores property names, which lets ObterLista fill Vendedor, Nome
            // and NomeDepartamento by name.
            return DbContext.ObterLista<Vendedores>(qBuscarVendedores);
        }
        /// <summary>
        /// Returns department names using the same vendor/department join and key filter as
        /// BuscaVendedores, but without DISTINCT or the vendor filter. Each matching vendor
        /// therefore produces a row, and a department name repeats once for each of its vendors.
        /// </summary>
        private List<Departamentos> BuscaDepartamentos(FiltroRelatorioGraficosModel dadosPesquisa)
        {
            string qBuscaDepartamentos = $" SELECT GD.NOME as {nameof(Departamentos.NomeDepartamento)} " +
                                        $"FROM FAT_VENDEDOR FV," +
                                        $" GER_DEPARTAMENTO GD" +
                                        $"  WHERE GD.EMPRESA = FV.EMPRESA" +
                                        $"			AND GD.REVENDA = FV.REVENDA" +
                                        $"			AND GD.DEPARTAMENTO = FV.DEPARTAMENTO" +
                                        $"			AND GD.IDENTIFICACAO IN ('B', 'T')" +
                                        $"			AND {funcoesGerais.SQLChaveCompostaCNPUtilsV2(dadosPesquisa.DadosConsulta.Bandeiras, "FV.EMPRESA;FV.REVENDA", ".", ",", "")} ";
            return DbContext.ObterLista<Departamentos>(qBuscaDepartamentos);
        }
        /// <summary>
        /// Totals ValorTotal by origin: 'P' rows go to the balcão sum, 'O' rows to the oficina sum,
        /// and rows with any other origin are ignored. The pair returned holds these two sums.
        /// </summary>
        private (double valorBalcao, double valorOficina) CalculaMediaOficinaBalcao(IEnumerable<RelatorioGraficosModel> relatorios)
        {
            double valorBalcao = 0;
            double valorOficina = 0;

            // The lambda captures both locals, so whatever rows OperaSobreRelatoriosGraficos
            // passes to it accumulate straight into them.
            OperaSobreRelatoriosGraficos(relatorios, (r) =>
            {
                // Origem is a char, so the test is exact and case-sensitive; a lower-case 'p'
                // would fall into neither sum.
                if (r.Origem == 'P')
                {
                    valorBalcao += r.ValorTotal;
                }
                else if (r.Origem == 'O')
                {
                    valorOficina += r.ValorTotal;
                }
            });

            return (valorBalcao, valorOficina);
        }
        /// <summary>
        /// Turns the general report for filtro into balcão and oficina shares of their combined
        /// total, plus the two amounts cut to two decimals.
        /// </summary>
        private VendasInternasExternasModel ObterVendasInternasExternas(FiltroRelatorioGraficosModel filtro)
        {
            // The rows come from the general report with null as the second argument. Nothing in
            // this call restricts them by vendor or by the client list used by the top-10 queries.
            List<RelatorioGraficosModel> relatorios = ConsultaRelatoriosGraficos(filtro, null);
            (double valorBalcao, double valorOficina) = CalculaMediaOficinaBalcao(relatorios);
            var totalVendas = valorBalcao + valorOficina;

            // Both percentages are guarded by totalVendas > 0, so a combined total of zero or
            // below gives 0 instead of a division. Example: balcão 300 and oficina 100 give a
            // total of 400, then 75 and 25.
            double tratativaPorcentagemBalcao = totalVendas > 0 ? ((valorBalcao * 100) / totalVendas).Arredonda(2) : 0;
            double tratativaPorcentagemOficina = totalVendas > 0 ? ((valorOficina * 100) / totalVendas).Arredonda(2) : 0;
            // The 0.0002 added before Trunca(2) pushes a double stored just below a cent, such as
            // 12.3399999 for 12.34, over that cent before the cut, so it keeps 12.34.
            return new VendasInternasExternasModel
            {
                PercentualBalcao = tratativaPorcentagemBalcao,
                PercentualOficina = tratativaPorcentagemOficina,
                MediaBalcao = (valorBalcao + 0.0002D).Trunca(2),
                MediaOficina = (valorOficina + 0.0002D).Trunca(2)
            };
        }
        /// <summary>
        /// Builds two balcão/oficina pie charts: one from a filter made from filtro alone, and one
        /// from a filter made from filtro and the current time. Each chart is filled only when at
        /// least one of its two amounts is nonzero. Otherwise its EstruturaGrafico gets no Grafico
        /// or TipoGrafico, and its id list stays empty.
        /// </summary>
        public GraficoParticipacaoVendas ObterParticipacaoDeVendas(FiltroConsultaGraficosModel filtro)
        {
            FiltroRelatorioGraficosModel filtroMesAtual = new FiltroRelatorioGraficosModel(filtro);
            // The constructors decide both date ranges; this method only passes DateTime.Now, so
            // the second chart depends on the clock at call time.
            FiltroRelatorioGraficosModel filtroUltimosDozeMeses = new FiltroRelatorioGraficosModel(filtro, DateTime.Now);
            // Each property initializer calls ObterVendasInternasExternas separately, so the
            // report query runs twice per filter. Only the two amounts are kept, and the
            // percentages are dropped.
            VendasInternasExternasModel vendasMesAtual = new VendasInternasExternasModel()
            {
                MediaBalcao = ObterVendasInternasExternas(filtroMesAtual).MediaBalcao,
                MediaOficina = ObterVendasInternasExternas(filtroMesAtual).MediaOficina,
            };
            VendasInternasExternasModel vendasUltimoMes = new VendasInternasExternasModel()
            {
                MediaBalcao = ObterVendasInternasExternas(filtroUltimosDozeMeses).MediaBalcao,
                MediaOficina = ObterVendasInternasExternas(filtroUltimosDozeMeses).MediaOficina,
            };
            // All four members are created up front, so callers get non-null structures and lists
            // even when a chart is skipped.
            GraficoParticipacaoVendas grafico = new GraficoParticipacaoVendas
            {
                VendasAtuais = new EstruturaGrafico(),
                VendasUltimosDozeMeses = new EstruturaGrafico(),
                ListaIdGraficoMeses = new List<string>(),
                ListaIdGraficoAtual = new List<string>()
            };
            var listaParticipacaoVendasMesAtual = new List<decimal>();
            // The pie input holds one dataset of two values. Dataset, labels and LabelsChave start
            // empty and are only filled inside the guard.
            DadosGraficoModel cacheLabelsPronto = new DadosGraficoModel
            {
                Dataset = new List<List<decimal>>(),
                labels = new List<string>(),
                TipoGrafico = "pie",
                LabelsChave = new List<string>()
            };


            // IsEqual(0) is used rather than == on the doubles; when both amounts count as zero,
            // nothing is added for this chart.
            if (!vendasMesAtual.MediaBalcao.IsEqual(0) || !vendasMesAtual.MediaOficina.IsEqual(0))
            {
                // Order matters here. The first value pairs with the label "Balcão" and id "P",
                // and the second with "Oficina" and id "O", matching the origin codes summed in
                // CalculaMediaOficinaBalcao.
                listaParticipacaoVendasMesAtual.Add((decimal)vendasMesAtual.MediaBalcao);
                listaParticipacaoVendasMesAtual.Add((decimal)vendasMesAtual.MediaOficina);
                cacheLabelsPronto.Dataset.Add(listaParticipacaoVendasMesAtual);
                cacheLabelsPronto.LabelsChave.Add("Participacao De Vendas");
                cacheLabelsPronto.labels.Add("Balcão");
                cacheLabelsPronto.labels.Add("Oficina");
                grafico.ListaIdGraficoMeses.Add("P");
                grafico.ListaIdGraficoMeses.Add("O");
                // MontaDadosGrafico turns the raw labels and dataset into the formatted chart
                // object stored on the structure below.
                DadosGraficoFormatado pronto = new Utils.Geral.FuncoesDashboard().MontaDadosGrafico(cacheLabelsPronto);
                grafico.VendasUltimosDozeMeses.Grafico = pronto;
                grafico.VendasUltimosDozeMeses.TipoGrafico = "pie";
            }


            var listaParticipacaoVendasUltimosDozeMeses = new List<decimal>();
            DadosGraficoModel cacheLabelsPronto2 = new DadosGraficoModel
            {
                Dataset = new List<List<decimal>>(),
                labels = new List<string>(),
                TipoGrafico = "pie",
                LabelsChave = new List<string>()
            };
            // Same guard, slice order, labels and ids as the block above, applied to the second
            // filter's amounts.
            if (!vendasUltimoMes.MediaBalcao.IsEqual(0) || !vendasUltimoMes.MediaOficina.IsEqual(0))
            {
                listaParticipacaoVendasUltimosDozeMeses.Add((decimal)vendasUltimoMes.MediaBalcao);
                listaParticipacaoVendasUltimosDozeMeses.Add((decimal)vendasUltimoMes.MediaOficina);
                cacheLabelsPronto2.Dataset.Add(listaParticipacaoVendasUltimosDozeMeses);
                cacheLabelsPronto2.LabelsChave.Add("Participacao De Vendas");
                cacheLabelsPronto2.labels.Add("Balcão");
                cacheLabelsPronto2.labels.Add("Oficina");
                grafico.ListaIdGraficoAtual.Add("P");
                grafico.ListaIdGraficoAtual.Add("O");
                DadosGraficoFormatado prontoDois = new Utils.Geral.FuncoesDashboard().MontaDadosGrafico(cacheLabelsPronto2);
                grafico.VendasAtuais.Grafico = prontoDois;
                grafico.VendasAtuais.TipoGrafico = "pie";
            }

            // The chart comes back with whichever charts passed their guards; a period with both
            // amounts at zero leaves its structure empty.
            return grafico;
        }
        /// <summary>
        /// Lists one entry per calendar month from dataInicial's month through dataFinal's month.
        /// Each entry holds the month's start and a pt-BR label made of the abbreviated month name,
        /// a slash and the four-digit year. The loop runs while dt is before dataFinal.UltimoDia(),
        /// assuming PrimeiroDia and UltimoDia give a month's first and last day. So the 15th of a
        /// January through the 10th of the following March yields three entries, and a dataFinal in
        /// an earlier month yields none.
        /// </summary>
        private List<PeriodoMensalModel> ObterIntervaloAnoMes(DateTime dataInicial, DateTime dataFinal)
        {
            List<PeriodoMensalModel> lstPeriodo = new List<PeriodoMensalModel>();
            // The culture is fixed, so month labels do not follow the server's current culture.
            CultureInfo cultura = CultureInfo.GetCultureInfo("pt-BR");

            // AddMonths from the first day of a month lands on the first day of the next month, so
            // the step never drifts across months.
            for (DateTime dt = dataInicial.PrimeiroDia(); dt < dataFinal.UltimoDia(); dt = dt.AddMonths(1))
            {
                string mesAno = string.Format("{0}/{1}", cultura.DateTimeFormat.GetAbbreviatedMonthName(dt.Month), dt.ToString("yyyy"));

                lstPeriodo.Add(new PeriodoMensalModel
                {
                    Data = dt,
                    MesAno = mesAno
                });
            }
            return lstPeriodo;
        }

        /// <summary>
        /// Returns details for one origin over the whole month containing filtro.Data. The object
        /// initializer runs after the constructor, so DadosConsulta, both dates and Origem set here
        /// override whatever the constructor set. The detail query is called with true as its
        /// second argument.
        /// </summary>
        public List<RelatorioDetalhadoGraficosModel> ObterDetalhesGeral(FiltroConsultaGraficosModel filtro, char origem)
        {
            var filtroDetalhados = new FiltroRelatorioDetalhadoGraficosModel(filtro, origem)
            {
                DadosConsulta = filtro,
                DataInicial = filtro.Data.PrimeiroDia(),
                DataFinal = filtro.Data.UltimoDia(),
                Origem = origem
            };
            return ConsultaDetalhesRelatorioGraficos(filtroDetalhados, true);
        }

        /// <summary>
        /// Uses the same month window with the origin fixed to 'P'. The query returns every detail
        /// row for the month, and the Forca match is applied in memory afterwards, so forca must
        /// equal Forca exactly.
        /// </summary>
        public List<RelatorioDetalhadoGraficosModel> ObterDetalhesObjetivoRealizadoForca(FiltroConsultaGraficosModel filtro, char forca)
        {
            var filtroDetalhados = new FiltroRelatorioDetalhadoGraficosModel(filtro, 'P')
            {
                DadosConsulta = filtro,
                DataInicial = filtro.Data.PrimeiroDia(),
                DataFinal = filtro.Data.UltimoDia(),
                Origem = 'P'
            };
            return ConsultaDetalhesRelatorioGraficos(filtroDetalhados, true).Where(x => x.Forca == forca).ToList();
        }

        /// <summary>
        /// Uses the month window with 'N' passed to the constructor; Origem is left as the
        /// constructor sets it, and the detail query is called with false. The rows are then
        /// narrowed in memory to codigoCliente, so a client with no rows in that month gives an
        /// empty list.
        /// </summary>
        public List<RelatorioDetalhadoGraficosModel> ObterDetalhesFaturamentoTop10(FiltroConsultaGraficosModel filtro, long codigoCliente)
        {
            var filtroDetalhados = new FiltroRelatorioDetalhadoGraficosModel(filtro, 'N')
            {
                DadosConsulta = filtro,
                DataInicial = filtro.Data.PrimeiroDia(),
                DataFinal = filtro.Data.UltimoDia()
            };
            return ConsultaDetalhesRelatorioGraficos(filtroDetalhados, false).Where(x => x.Cliente == codigoCliente).ToList();
        }
    }
}
