/*
 * Builds and runs the SQL behind the parts-sales-by-seller report, in a summary form with one row
 * per seller and an analytic form with one row per invoice. MontaConsultaPecasVendedor must run
 * first: it turns the saved filter defaults into four query strings, for sales and sales returns,
 * each for the requested period and for the previous month, and stores them under the SQL_* keys.
 * The Executa methods then read those strings back by key. The summary path merges invoice rows
 * per seller, subtracts returns, adds the seller objectives from FatObjetivoVendedor and computes
 * profitability. The analytic path keeps each invoice row and turns return rows negative.
 */
using MelveLin.Geral;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils;
using MelveLin.DTO.Models.Gerencial;
using MelveLin.DTO.Models.Gerencial.Pecas;
using MelveLin.Utils.Geral;
using MelveLin.Utils.Gerencial;
using Newtonsoft.Json;
using MelveLin.Modulos.Faturamento;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.Gerencial.Modulos.PecasPe
{
    public class PecasVendedorModulo
    {
        /// <summary>
        /// Route key passed to GerDefault.ObterDefault, together with branch code and user, to load
        /// the saved FiltrosPecasVendedor that drives every option below.
        /// </summary>
        private const string ROTA = "ConsultaGerencial/Pecas/Vendedor";
        /// <summary>
        /// Goes into placeholder {3} of both the sales and the returns query. It keeps only
        /// seller-note rows whose TIPO_VENDEDOR is 'N' or null.
        /// </summary>
        private const string FILTRO_TIPO_VENDEDOR = " AND ((FNV.TIPO_VENDEDOR = 'N') OR (FNV.TIPO_VENDEDOR IS NULL)) ";
        /// <summary>
        /// These four keys are shared by MontaConsultaPecasVendedor, which writes the dictionary,
        /// and both Executa methods, which read it with TryGetValue. If the keys drift apart,
        /// TryGetValue leaves the SQL string null instead of failing at the lookup.
        /// </summary>
        private const string SQL_VENDAS_VENDEDOR = "sqlVendasVendedor";
        private const string SQL_VENDAS_VENDEDOR_MES_ANTERIOR = "sqlVendasVendedorMesAnterior";
        private const string SQL_DEVOLUCOES_VENDA_VENDEDOR = "sqlDevolucoesVendaVendedor";
        private const string SQL_DEVOLUCOES_VENDA_VENDEDOR_MES_ANTERIOR = "sqlDevolucoesVendaVendedorMesAnterior";

        /// <summary>
        /// Used only by ExecutaConsultaPecasVendedor, to fetch each seller's value, quantity and
        /// profit objectives for the requested period.
        /// </summary>
        private FatObjetivoVendedor objetivoVendedorModulo = new FatObjetivoVendedor();

        /// <summary>
        /// Summary entry point. When mock is true and no seller has data, it returns one empty
        /// model so the caller always gets at least one element.
        /// </summary>
        public List<PecasVendasVendedorModel> GerarRelatorioPecasVendedor(GerencialConsultaModel consultaFiltro, bool mock = false)
        {
            // The default can come back null here; both MontaConsultaPecasVendedor and
            // ExecutaConsultaPecasVendedor replace a null filter with a new FiltrosPecasVendedor.
            FiltrosPecasVendedor filtroPecasVendedor = new GerDefault().ObterDefault<FiltrosPecasVendedor>(consultaFiltro.codigoFilial, ROTA, consultaFiltro.codigoUsuario);

            // Derives the previous-month window from the start date. The start is taken to the
            // first of its month, moved back five days into the prior month whatever that month's
            // length, and taken to the first of that month again. For any start date in March, the
            // five-day step lands in late February, so the window is all of February.
            DateTime dataInicialMesAnterior = consultaFiltro.dataInicio.PrimeiroDia().AddDays(-5).PrimeiroDia();
            DateTime dataFinalMesAnterior = dataInicialMesAnterior.UltimoDia();

            var consultas = MontaConsultaPecasVendedor(consultaFiltro, filtroPecasVendedor, dataInicialMesAnterior, dataFinalMesAnterior);

            var listaRetorno = ExecutaConsultaPecasVendedor(consultas, consultaFiltro, filtroPecasVendedor);

            // Only the mock flag adds the placeholder row; real callers with no data get an empty
            // list.
            if(mock && listaRetorno.Count == 0)
            {
                listaRetorno.Add(new PecasVendasVendedorModel());
            }

            return listaRetorno;
        }

        /// <summary>
        /// Analytic entry point, limited to consultaFiltro.Vendedor when that is non-zero. The
        /// filter is defaulted here with ?? because ExecutaConsultaPecasVendedorAnalitico reads its
        /// fields without a null check.
        /// </summary>
        public List<PecasVendasVendedorAnaliticoModel> GerarRelatorioPecasVendedorAnalitico(ConsultaGerencialPecasVendedorFiltro consultaFiltro)
        {
            FiltrosPecasVendedor filtroPecasVendedor = new GerDefault().ObterDefault<FiltrosPecasVendedor>(consultaFiltro.codigoFilial, ROTA, consultaFiltro.codigoUsuario) ?? new FiltrosPecasVendedor();
            DateTime dataInicialMesAnterior = consultaFiltro.dataInicio.PrimeiroDia().AddDays(-5).PrimeiroDia();
            DateTime dataFinalMesAnterior = dataInicialMesAnterior.UltimoDia();

            // The previous-month strings are built here as well, but the analytic executor only
            // runs the current-period sales and returns queries.
            var consultas = MontaConsultaPecasVendedor(consultaFiltro, filtroPecasVendedor, dataInicialMesAnterior, dataFinalMesAnterior, consultaFiltro.Vendedor);

            return ExecutaConsultaPecasVendedorAnalitico(consultas, consultaFiltro, filtroPecasVendedor);
        }

        /// <summary>
        /// Returns the four SQL strings keyed by the SQL_* constants. The sales and returns queries
        /// share the same column list and aliases, so both map onto
        /// ConsultaPecasVendedorVendasModel. Vendedor 0 means all sellers; any other value adds an
        /// equality filter on VEN.VENDEDOR.
        /// </summary>
        public Dictionary<string, string> MontaConsultaPecasVendedor(GerencialConsultaModel consultaFiltro, FiltrosPecasVendedor filtroPecasVendedor,
                                                                     DateTime dataInicialMesAnterior, DateTime dataFinalMesAnterior, int Vendedor = 0)
        {
            // The database name decides two things: whether the Oracle-only cost expression is
            // used, and how DataPSql writes date literals into the BETWEEN clauses.
            string banco = Conexao.BancoDados(); 
            string sqlVendas = string.Empty;
            string sqlVendasMesAnterior = string.Empty;

            string sqlDevolucoesVenda = string.Empty;
            string sqlDevolucoesVendaMesAnterior = string.Empty;

            // A missing saved filter is treated as all options at their defaults rather than
            // failing on the first property read.
            if (filtroPecasVendedor == null)
            {
                filtroPecasVendedor = new FiltrosPecasVendedor();
            }

            // Fills placeholder {0}, the discount subtracted from the item total. With
            // NaoSubtrairValorFranquiaDosItens set, the franchise part of the discount is taken
            // out of the discount first. An item with discount 10 of which 4 is franchise
            // therefore lowers the sale by 6 instead of 10.
            string valorDescontoItemComFranquia = filtroPecasVendedor.NaoSubtrairValorFranquiaDosItens ?
            " sum(coalesce(fmi.val_desconto,0) - coalesce(fmi.val_desconto_franquia,0)) " : " sum(Coalesce(fmi.val_desconto,0)) ";

            // Fills placeholder {1}. When either freight option is on, item freight is added into
            // ValorVenda and summed as ValorFrete. Otherwise the literal 0 makes both
            // contributions zero while keeping the SQL shape the same.
            string considerarFreteEm = (filtroPecasVendedor.ConsiderarFretePorContaDestinatario || filtroPecasVendedor.ConsiderarFretePorContaEmitente)
                ? " FMI.VAL_FRETE " : " 0 ";

            // Fills placeholder {2}, CustoRentabilidade. On Oracle with OpcoesDeCusto 1, average
            // cost is multiplied by 1 + PERCENTUAL/100 taken from GER_CUSTO_RENTABILIDADE for the
            // same company, branch, department and year-month as the movement date. Items with a
            // LOTE_ECONOMICO look in the lot table first and fall back to the general table. The
            // outer coalesce falls back to the plain cost sum when no factor is found. Cost 100
            // with 20 percent becomes 120. Any other case uses the plain cost sum.
            string opcoesDeCusto = ((banco == "ORACLE") && (filtroPecasVendedor.OpcoesDeCusto == 1)) ?
                                     	   " coalesce( (sum(FMI.VAL_CUSTO_MEDIO * case  \n" +
                                           "                  when (select LOTE_ECONOMICO        \n" +
                                           "                          from PEC_ITEM_ESTOQUE   \n" +
                                           "                         where EMPRESA = FMI.EMPRESA    \n" +
                                           "                           and ITEM_ESTOQUE = FMI.ITEM_ESTOQUE) \n" +
                                           "                   is null then             \n" +
                                           "                   (select coalesce(1 + (PERCENTUAL / 100), 1)  \n" +
                                           "                      from GER_CUSTO_RENTABILIDADE     \n" +
                                           "                      where EMPRESA = FMI.EMPRESA    \n" +
                                           "                        and REVENDA = FMI.REVENDA     \n" +
                                           "                       and DEPARTAMENTO = FMC.DEPARTAMENTO   \n" +
                                           "                        and cast(ANO_MES as char(6)) =    \n" +
                                           "                           TO_CHAR(FMC.DTA_ENTRADA_SAIDA, 'RRRRMM'))  \n" +
                                           "                  else              \n" +
                                           "                    coalesce(            \n" +
                                           "                  (select 1 + (PERCENTUAL / 100)   \n" +
                                           "                     from GER_CUSTO_RENTABILIDADE_LOTE     \n" +
                                           "                     where EMPRESA = FMI.EMPRESA  \n" +
                                           "                       and REVENDA = FMI.REVENDA  \n" +
                                           "                      and DEPARTAMENTO = FMC.DEPARTAMENTO     \n" +
                                           "                      and cast(ANO_MES as char(6)) =         \n" +
                                           "                          TO_CHAR(FMC.DTA_ENTRADA_SAIDA, 'RRRRMM')   \n" +
                                           "                       and LOTE_ECONOMICO in \n" +
                                           "                           (select LOTE_ECONOMICO  \n" +
                                           "                              from PEC_ITEM_ESTOQUE  \n" +
                                           "                             where EMPRESA = FMI.EMPRESA    \n" +
                                           "                               and ITEM_ESTOQUE = FMI.ITEM_ESTOQUE)),  \n" +
                                           "                   (select coalesce(1 + (PERCENTUAL / 100), 1) \n" +
                                           "                      from GER_CUSTO_RENTABILIDADE    \n" +
                                           "                      where EMPRESA = FMI.EMPRESA    \n" +
                                           "                       and REVENDA = FMI.REVENDA      \n" +
                                           "                        and DEPARTAMENTO = FMC.DEPARTAMENTO  \n" +
                                           "                         and cast(ANO_MES as char(6)) =    \n" +
                                           "                           TO_CHAR(FMC.DTA_ENTRADA_SAIDA, 'RRRRMM'))) \n" +
                                           "                 end)) ,sum(FMI.VAL_CUSTO_MEDIO) ) "
                                        : "        sum(FMI.VAL_CUSTO_MEDIO) ";

            // Current-period sales query. It joins item, stock item, branch item, invoice header,
            // invoice seller, client, transaction type and seller, and keeps only headers with
            // STATUS 'F'. ValorVenda is the item total minus the discount expression plus the
            // freight expression. Grouping further down yields one row per seller, date, invoice,
            // client and company/branch/department.
            sqlVendas = string.Format("\n" +
                "                select \n" +
                "                    VEN.VENDEDOR Vendedor,\n" +
                "                    VEN.NOME NomeVendedor,\n" +
                "                    FMC.DTA_ENTRADA_SAIDA AS DataEntradaSaida,\n" +
                "                    FMC.NUMERO_NOTA_FISCAL AS NumeroNotaFiscal, \n" +
                "                    CLI.NOME NomeCliente, \n" +
                "                    SUM(FMI.VAL_FRETE_PF) ValorFretePF,\n" +
                "                    (sum(FMI.VAL_TOTAL_REAL_ITEM) - {0} + coalesce(sum({1}),0)) ValorVenda,\n" +
                "                    sum(FMI.VAL_DEVERIA) ValorDeveria, \n" +
                "                    sum(PIE.PRECO_PUBLICO_ATUAL) PrecoPublico, \n" +
                "                    sum({1}) ValorFrete, \n" +
                "                    sum(FMI.VAL_CUSTO_MEDIO) Custo, \n" +
                "                    {2}  CustoRentabilidade,\n" +
                "                    sum(FMI.VAL_ICMS) ValorICMS, \n" +
                "                    sum(FMI.VAL_PIS)  ValorPIS, \n" +
                "                    sum(FMI.VAL_COFINS) ValorCOFINS, \n" +
                "                    sum(FMI.VAL_DESPESA_RENTABILIDADE) ValorDespesaRentabilidade, \n" +
                "                    FMC.EMPRESA Empresa, \n" +
                "                    FMC.REVENDA Revenda,\n" +
                "                    FMC.DEPARTAMENTO Departamento, \n" +
                "                    sum(FMI.VAL_ICMS_RETIDO) ValorICMSRetido, \n" +
                "                    sum(FMI.custo_fin) CustoFinanceiro, \n" +
                "                    sum(FMI.VAL_IPI) ValorIPI\n" +
                "                 from \n" +
                "                      FAT_MOVIMENTO_ITEM FMI,\n" +
                "                      PEC_ITEM_ESTOQUE PIE, \n" +
                "                      PEC_ITEM_REVENDA PIR,\n" +
                "                      FAT_MOVIMENTO_CAPA FMC, \n" +
                "                      FAT_NOTAS_VENDEDOR FNV,\n" +
                "                      FAT_CLIENTE        CLI, \n" +
                "                      FAT_TIPO_TRANSACAO TT,\n" +
                "                      FAT_VENDEDOR       VEN\n" +
                "                 where FMI.EMPRESA = PIR.EMPRESA\n" +
                "                 AND FMI.REVENDA = PIR.REVENDA\n" +
                "                 AND FMI.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE\n" +
                "                 AND FMC.EMPRESA = FMI.EMPRESA\n" +
                "                 AND FMC.REVENDA = FMI.REVENDA\n" +
                "                 AND FMC.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL\n" +
                "                 AND FMC.SERIE_NOTA_FISCAL = FMI.SERIE_NOTA_FISCAL\n" +
                "                 AND FMC.TIPO_TRANSACAO = FMI.TIPO_TRANSACAO\n" +
                "                 AND FMC.CONTADOR = FMI.CONTADOR\n" +
                "                 AND PIR.EMPRESA = PIE.EMPRESA\n" +
                "                 AND PIR.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE  {3}\n" +
                "                AND FMC.EMPRESA = FNV.EMPRESA\n" +
                "                   AND FMC.REVENDA = FNV.REVENDA\n" +
                "                   AND FMC.NUMERO_NOTA_FISCAL = FNV.NUMERO_NOTA_FISCAL\n" +
                "                   AND FMC.SERIE_NOTA_FISCAL = FNV.SERIE_NOTA_FISCAL\n" +
                "                   AND FMC.TIPO_TRANSACAO = FNV.TIPO_TRANSACAO\n" +
                "                   AND FMC.CONTADOR = FNV.CONTADOR\n" +
                "                   AND FNV.EMPRESA = VEN.EMPRESA\n" +
                "                   AND FNV.REVENDA = VEN.REVENDA\n" +
                "                   AND FNV.VENDEDOR = VEN.VENDEDOR\n" +
                "                   AND FMC.CLIENTE = CLI.CLIENTE\n" +
                "                   AND FMC.TIPO_TRANSACAO = TT.TIPO_TRANSACAO\n" +
                "                   AND FMC.STATUS = 'F' ", valorDescontoItemComFranquia,
                considerarFreteEm,
                opcoesDeCusto, FILTRO_TIPO_VENDEDOR
                 );

            // Restricts to transaction type 'S'; the returns query uses its own type rule instead.
            sqlVendas += "   AND TT.TIPO = 'S'";

            // With ConsiderarRevenda non-zero, the company/branch restriction applies to the
            // header's origin columns instead of the header's own company and branch.
            if (filtroPecasVendedor.ConsiderarRevenda != 0)
            {
                sqlVendas += " AND ( " + GeralUtils.SQLEmpresaRevenda(consultaFiltro.empresaRevenda, "FMC.EMPRESA_ORIGEM", "FMC.REVENDA_ORIGEM") + ") ";
            }
            else
            {
                sqlVendas += " AND ( " + GeralUtils.SQLEmpresaRevenda(consultaFiltro.empresaRevenda, "FMC.EMPRESA", "FMC.REVENDA") + ") ";
            }

            // Subtype 'N' only, or 'N' plus 'I' when internal sales are to be counted.
            if (filtroPecasVendedor.IgnorarVendasInternas)
            {
                sqlVendas += " AND  TT.SUBTIPO_TRANSACAO = 'N' ";
            }
            else
            {
                sqlVendas += " AND  TT.SUBTIPO_TRANSACAO IN ('N', 'I') ";
            }

            // Vendedor is an int, so the formatted value is always numeric.
            if (Vendedor != 0)
            {
                sqlVendas += string.Format(" AND  VEN.VENDEDOR = {0} ", Vendedor);
            }

            // The previous-month copy is taken here, so it shares every clause added so far.
            // Anything appended to sqlVendas after this point has to be appended to
            // sqlVendasMesAnterior as well, as the department and industrialization clauses below
            // are.
            sqlVendasMesAnterior += sqlVendas;

            // Each copy gets its own date range: the derived previous month here and the requested
            // period on the next line.
            sqlVendasMesAnterior += string.Format(" AND DTA_ENTRADA_SAIDA BETWEEN {0} AND {1} ", dataInicialMesAnterior.DataPSql(banco), dataFinalMesAnterior.DataPSql(banco));

            sqlVendas += string.Format(" AND DTA_ENTRADA_SAIDA BETWEEN {0} AND {1} ", consultaFiltro.dataInicio.DataPSql(banco), consultaFiltro.dataFim.DataPSql(banco));

            // Departamentos is placed into the IN list exactly as stored in the filter, so it must
            // already be a comma-separated list the database accepts.
            if (!string.IsNullOrEmpty(filtroPecasVendedor.Departamentos))
            {
                sqlVendas += string.Format(" AND FMC.DEPARTAMENTO IN ({0}) ", filtroPecasVendedor.Departamentos);
                sqlVendasMesAnterior += string.Format(" AND FMC.DEPARTAMENTO IN ({0}) ", filtroPecasVendedor.Departamentos);
            }

            // Leaves out stock items that have any TIPO_INDUSTRIALIZACAO value.
            sqlVendas += " AND  PIE.TIPO_INDUSTRIALIZACAO IS NULL ";
            sqlVendasMesAnterior += " AND  PIE.TIPO_INDUSTRIALIZACAO IS NULL ";

            // Both sales variants end with the same grouping and order by seller name. TT.TIPO is
            // in the grouping but is fixed to 'S' by the earlier clause, so it does not split
            // rows.
            sqlVendas += " GROUP BY VEN.VENDEDOR, VEN.NOME, FMC.DTA_ENTRADA_SAIDA, TT.TIPO, FMC.NUMERO_NOTA_FISCAL, CLI.NOME, \n" +
                         "                                             FMC.EMPRESA, FMC.REVENDA,FMC.DEPARTAMENTO \n" +
                         "                                    ORDER BY VEN.NOME ";

            sqlVendasMesAnterior += " GROUP BY VEN.VENDEDOR, VEN.NOME, FMC.DTA_ENTRADA_SAIDA, TT.TIPO, FMC.NUMERO_NOTA_FISCAL, CLI.NOME,\n" +
                                    "                                                        FMC.EMPRESA, FMC.REVENDA,FMC.DEPARTAMENTO\n" +
                                    "                                               ORDER BY VEN.NOME ";

            // Sales-returns query with the same columns as the sales query. FMC is the return
            // invoice and FMCORI the original sale, linked through FATOPERACAO_ORIGINAL. The
            // EXISTS keeps only returned items that also appear on the original invoice. Unlike
            // the sales query it does not join PEC_ITEM_REVENDA.
            sqlDevolucoesVenda = string.Format("  SELECT\n" +
                                  "                                                              VEN.VENDEDOR Vendedor,\n" +
                                  "                                                              VEN.NOME NomeVendedor,\n" +
                                  "                                                              FMC.DTA_ENTRADA_SAIDA DataEntradaSaida, \n" +
                                  "                                                              FMC.NUMERO_NOTA_FISCAL NumeroNotaFiscal,\n" +
                                  "                                                              CLI.NOME NomeCliente, \n" +
                                  "                                                              SUM(FMI.VAL_FRETE_PF) ValorFretePF, \n" +
                                  "                                                              (sum(FMI.VAL_TOTAL_REAL_ITEM) - {0}  + coalesce(sum({1}),0)) ValorVenda, \n" +
                                  "                                                              sum(FMI.VAL_DEVERIA) ValorDeveria,\n" +
                                  "                                                              sum(PIE.PRECO_PUBLICO_ATUAL) PrecoPublico, \n" +
                                  "                                                              sum({1}) ValorFrete, \n" +
                                  "                                                              sum(FMI.VAL_CUSTO_MEDIO) Custo, \n" +
                                  "	                                                             {2} CustoRentabilidade,\n" +
                                  "                                                              sum(FMI.VAL_ICMS) ValorICMS, \n" +
                                  "                                                              sum(FMI.VAL_PIS)  ValorPIS, \n" +
                                  "                                                              sum(FMI.VAL_COFINS) ValorCOFINS, \n" +
                                  "                                                              sum(FMI.VAL_DESPESA_RENTABILIDADE) ValorDespesaRentabilidade, \n" +
                                  "                                                              FMC.EMPRESA Empresa, \n" +
                                  "                                                              FMC.REVENDA Revenda,  \n" +
                                  "                                                              FMC.DEPARTAMENTO Departamento, \n" +
                                  "                                                              sum(FMI.VAL_ICMS_RETIDO) ValorICMSRetido, \n" +
                                  "                                                              sum(FMI.custo_fin) CustoFinanceiro, \n" +
                                  "                                                              sum(FMI.VAL_IPI) ValorIPI\n" +
                                  "                                                         FROM FAT_MOVIMENTO_ITEM FMI, \n" +
                                  "                                                              PEC_ITEM_ESTOQUE PIE, \n" +
                                  "                                                              FAT_MOVIMENTO_CAPA FMC, \n" +
                                  "                                                              FAT_MOVIMENTO_CAPA FMCORI, \n" +
                                  "                                                              FAT_CLIENTE CLI,        \n" +
                                  "                                                              FAT_NOTAS_VENDEDOR FNV, \n" +
                                  "                                                              FAT_VENDEDOR       VEN, \n" +
                                  "                                                              FAT_TIPO_TRANSACAO TT   \n" +
                                  "                                                        WHERE EXISTS (select FMIORI.empresa from FAT_MOVIMENTO_ITEM FMIORI \n" +
                                  "                                                                       where FMCORI.EMPRESA = FMIORI.EMPRESA \n" +
                                  "                                                                         and FMCORI.REVENDA = FMIORI.REVENDA \n" +
                                  "                                                                         and FMCORI.NUMERO_NOTA_FISCAL = FMIORI.NUMERO_NOTA_FISCAL \n" +
                                  "                                                                         and FMCORI.SERIE_NOTA_FISCAL = FMIORI.SERIE_NOTA_FISCAL \n" +
                                  "                                                                         and FMCORI.TIPO_TRANSACAO = FMIORI.TIPO_TRANSACAO \n" +
                                  "                                                                         and FMCORI.CONTADOR = FMIORI.CONTADOR \n" +
                                  "                                                                         and FMI.ITEM_ESTOQUE = FMIORI.ITEM_ESTOQUE) \n" +
                                  "                                                          and FMC.EMPRESA = FMI.EMPRESA \n" +
                                  "                                                          and FMC.REVENDA = FMI.REVENDA \n" +
                                  "                                                          and FMC.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL \n" +
                                  "                                                          and FMC.SERIE_NOTA_FISCAL  = FMI.SERIE_NOTA_FISCAL  \n" +
                                  "                                                          and FMC.TIPO_TRANSACAO     = FMI.TIPO_TRANSACAO     \n" +
                                  "                                                          and FMC.CONTADOR = FMI.CONTADOR                     \n" +
                                  "                                                          {3}\n" +
                                  "                                                          and FMC.EMPRESA  = FMCORI.EMPRESA                   \n" +
                                  "                                                          and FMC.REVENDA  = FMCORI.REVENDA                   \n" +
                                  "                                                          and FMC.FATOPERACAO_ORIGINAL = FMCORI.FATOPERACAO   \n" +
                                  "                                                          and FMC.TIPO_TRANSACAO = TT.TIPO_TRANSACAO          \n" +
                                  "                                                          and FMI.EMPRESA = PIE.EMPRESA \n" +
                                  "                                                          and FMI.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE  ",
                                  valorDescontoItemComFranquia,
                                  considerarFreteEm,
                                  opcoesDeCusto, FILTRO_TIPO_VENDEDOR);
            // With no configured list, returns are entry transactions ('E') of subtype 'D'.
            // Otherwise only the listed transaction codes count, passed through PreparaIn.
            if (string.IsNullOrEmpty(filtroPecasVendedor.TransacoesDevolucaoVenda))
            {
                sqlDevolucoesVenda += " AND TT.TIPO = 'E' AND TT.SUBTIPO_TRANSACAO = 'D' ";
            }
            else
            {
                sqlDevolucoesVenda += " AND TT.TIPO_TRANSACAO IN (" + ConsultaGerencialUtils.PreparaIn(filtroPecasVendedor.TransacoesDevolucaoVenda) + ") ";
            }
            // The seller comes from the original sale's seller note (FMCORI to FNV), while the
            // client and date come from the return invoice. Only finished returns that point to an
            // original operation are kept. The string ends in "between", so whatever is appended
            // next must start with the two dates.
            sqlDevolucoesVenda += " and FMCORI.EMPRESA = FNV.EMPRESA                    \n" +
                                  "                                            and FMCORI.REVENDA = FNV.REVENDA                    \n" +
                                  "                                            and FMCORI.NUMERO_NOTA_FISCAL = FNV.NUMERO_NOTA_FISCAL \n" +
                                  "                                            and FMCORI.SERIE_NOTA_FISCAL  = FNV.SERIE_NOTA_FISCAL  \n" +
                                  "                                            and FMCORI.TIPO_TRANSACAO     = FNV.TIPO_TRANSACAO     \n" +
                                  "                                            and FMCORI.CONTADOR           = FNV.CONTADOR           \n" +
                                  "                                            and FNV.EMPRESA = VEN.EMPRESA                       \n" +
                                  "                                            and FNV.REVENDA = VEN.REVENDA                       \n" +
                                  "                                            and FNV.VENDEDOR = VEN.VENDEDOR                     \n" +
                                  "                                            and FMC.CLIENTE = CLI.CLIENTE                       \n" +
                                  "                                            and FMC.STATUS = 'F' \n" +
                                  "                                            and FMC.FATOPERACAO_ORIGINAL IS NOT NULL \n" +
                                  "                                            and FMC.DTA_ENTRADA_SAIDA between ";
            // Copied while the text still ends in "between", so each variant is completed with its
            // own date pair immediately after.
            sqlDevolucoesVendaMesAnterior = sqlDevolucoesVenda;

            // Previous-month dates go to the copy; the requested period goes to the current-period
            // returns query.
            sqlDevolucoesVendaMesAnterior += string.Format(" {0} AND {1} ", dataInicialMesAnterior.DataPSql(banco), dataFinalMesAnterior.DataPSql(banco));
            sqlDevolucoesVenda += string.Format(" {0} AND {1} ", consultaFiltro.dataInicio.DataPSql(banco), consultaFiltro.dataFim.DataPSql(banco));

            // Same origin-versus-own company/branch rule as the sales query, applied to both
            // returns variants.
            if (filtroPecasVendedor.ConsiderarRevenda != 0)
            {
                sqlDevolucoesVendaMesAnterior += " AND ( " + GeralUtils.SQLEmpresaRevenda(consultaFiltro.empresaRevenda, "FMC.EMPRESA_ORIGEM", "FMC.REVENDA_ORIGEM") + ") ";
                sqlDevolucoesVenda += " AND ( " + GeralUtils.SQLEmpresaRevenda(consultaFiltro.empresaRevenda, "FMC.EMPRESA_ORIGEM", "FMC.REVENDA_ORIGEM") + ") ";
            }
            else
            {
                sqlDevolucoesVendaMesAnterior += " AND ( " + GeralUtils.SQLEmpresaRevenda(consultaFiltro.empresaRevenda, "FMC.EMPRESA", "FMC.REVENDA") + ") ";
                sqlDevolucoesVenda += " AND ( " + GeralUtils.SQLEmpresaRevenda(consultaFiltro.empresaRevenda, "FMC.EMPRESA", "FMC.REVENDA") + ") ";
            }
            // Same department list as the sales queries, so sales and returns cover the same
            // departments.
            if (!string.IsNullOrEmpty(filtroPecasVendedor.Departamentos))
            {
                sqlDevolucoesVendaMesAnterior += string.Format(" AND FMC.DEPARTAMENTO IN ({0}) ", filtroPecasVendedor.Departamentos);
                sqlDevolucoesVenda += string.Format(" AND FMC.DEPARTAMENTO IN ({0}) ", filtroPecasVendedor.Departamentos);
            }

            // Both returns variants get the seller filter here. For sales it was added before the
            // copy, so both sales variants already carry it.
            if (Vendedor != 0)
            {
                sqlDevolucoesVenda += string.Format(" AND  VEN.VENDEDOR = {0} ", Vendedor);
                sqlDevolucoesVendaMesAnterior += string.Format(" AND  VEN.VENDEDOR = {0} ", Vendedor);
            }

            // Keeps the returns in step with the sales queries by leaving out industrialized
            // items.
            sqlDevolucoesVendaMesAnterior += " and PIE.TIPO_INDUSTRIALIZACAO is null ";
            sqlDevolucoesVenda += " and PIE.TIPO_INDUSTRIALIZACAO is null ";

            // Returns are grouped like sales but without TT.TIPO, since several transaction types
            // can match the returns rule.
            sqlDevolucoesVendaMesAnterior += " group by \n" +
                                  "                                                            VEN.VENDEDOR, VEN.NOME, FMC.DTA_ENTRADA_SAIDA, FMC.NUMERO_NOTA_FISCAL, CLI.NOME, FMC.EMPRESA, FMC.REVENDA, \n" +
                                  "                                                            FMC.DEPARTAMENTO \n" +
                                  "                                                        order by VEN.NOME ";

            sqlDevolucoesVenda += " group by \n" +
                                             "                                                VEN.VENDEDOR, VEN.NOME, FMC.DTA_ENTRADA_SAIDA, FMC.NUMERO_NOTA_FISCAL, CLI.NOME, FMC.EMPRESA, FMC.REVENDA, \n" +
                                             "                                                FMC.DEPARTAMENTO \n" +
                                             "                                            order by VEN.NOME ";
    
            // Key-to-SQL map that both Executa methods read.
            return new Dictionary<string, string>()
            {
                { SQL_VENDAS_VENDEDOR, sqlVendas},
                { SQL_VENDAS_VENDEDOR_MES_ANTERIOR, sqlVendasMesAnterior},
                { SQL_DEVOLUCOES_VENDA_VENDEDOR, sqlDevolucoesVenda},
                { SQL_DEVOLUCOES_VENDA_VENDEDOR_MES_ANTERIOR, sqlDevolucoesVendaMesAnterior}
            };
        }

        /// <summary>
        /// Builds one PecasVendasVendedorModel per seller. It adds current-period sales, optionally
        /// previous-month sales, attaches objectives, subtracts returns and then derives
        /// profitability. Objectives are set before returns are applied, and DiferencaValor is
        /// adjusted along with Vendas so it stays equal to Vendas minus ValorObjetivo.
        /// </summary>
        public List<PecasVendasVendedorModel> ExecutaConsultaPecasVendedor(Dictionary<string, string> consultas, GerencialConsultaModel consultaFiltro,
                                                                           FiltrosPecasVendedor filtroPecasVendedor)
        {
            // codigoFilial must be "empresa.revenda"; without a dot, index 1 is out of range, and
            // non-numeric parts make the int.Parse calls below throw.
            string empresa = consultaFiltro.codigoFilial.Split(".")[0];
            string revenda = consultaFiltro.codigoFilial.Split(".")[1];
            // When EIS_PARAMETRO.VENDAS_MA_VENDEDORES is 'S' both loops run twice, adding the
            // previous-month queries. Any other value, or no value, runs only the current period.
            int LoopingConsultas = Conexao.GetInstance().GetScalar<string>($@"SELECT VENDAS_MA_VENDEDORES FROM EIS_PARAMETRO WHERE ({GeralUtils.SQLEmpresaRevenda(consultaFiltro.empresaRevenda, "EMPRESA", "REVENDA")})") == "S" ? 2 : 1;

            string sql = string.Empty;
            List<PecasVendasVendedorModel> listaVendasVendedor = new List<PecasVendasVendedorModel>();

            // Null filter is replaced by defaults so every option reads as off or zero.
            if (filtroPecasVendedor == null)
            {
                filtroPecasVendedor = new FiltrosPecasVendedor();
            }

            // Relatorio de vendas
            for (int tipoLinha = 1; tipoLinha <= LoopingConsultas; tipoLinha++)
            {
                // Pass 1 reads current-period sales and pass 2 reads previous-month sales; the
                // same index drives which fields are updated.
                if (tipoLinha == 1)
                {
                    consultas.TryGetValue(SQL_VENDAS_VENDEDOR, out sql);
                }
                else
                {
                    consultas.TryGetValue(SQL_VENDAS_VENDEDOR_MES_ANTERIOR, out sql);
                }

                // Each query row is one invoice for one seller; rows for the same seller are
                // merged into one model.
                foreach (var linha in Conexao.GetInstance().ObterLista<ConsultaPecasVendedorVendasModel>(sql))
                {
                    // Linear search by seller code; an existing model is updated in place,
                    // otherwise a fresh one is started.
                    var vendasVendedor = listaVendasVendedor.FirstOrDefault(pv => pv.Vendedor == linha.Vendedor) ?? new PecasVendasVendedorModel();

                    if (tipoLinha == 1)
                    {
                        // With ConsiderarIpiIcmsStValorVenda, retained ICMS and IPI are added to
                        // the sale value. The same rule is used for previous-month sales and for
                        // returns, so the totals stay comparable.
                        vendasVendedor.Vendas += filtroPecasVendedor.ConsiderarIpiIcmsStValorVenda ? linha.ValorVenda + linha.ValorICMSRetido + linha.ValorIPI : linha.ValorVenda;
                        // Chooses between the Oracle markup cost (CustoRentabilidade) and plain
                        // average cost by the OpcoesDeCusto setting.
                        vendasVendedor.Custos += filtroPecasVendedor.OpcoesDeCusto == (int)PecasVendedorOpcoesDeCustoEnum.Calculado ? linha.CustoRentabilidade : linha.Custo;
                        // PIS and COFINS always count as taxes; ICMS and IPI only when their
                        // options are on.
                        vendasVendedor.Impostos += linha.ValorPIS + linha.ValorCOFINS;
                        vendasVendedor.Impostos += filtroPecasVendedor.ConsiderarICMSImpostos ? linha.ValorICMS : decimal.Zero;
                        vendasVendedor.Impostos += filtroPecasVendedor.ConsiderarValorIpiImpostos ? linha.ValorIPI : decimal.Zero;
                        vendasVendedor.Frete += linha.ValorFrete;
                        vendasVendedor.FretePF += linha.ValorFretePF;
                        // Fretes is the sum of both freight figures, tracked separately from Frete
                        // and FretePF.
                        vendasVendedor.Fretes += linha.ValorFrete + linha.ValorFretePF;
                        vendasVendedor.ValorDeveria += linha.ValorDeveria;
                        // Rentab holds only the summed expense here; it is replaced by the full
                        // margin in the final loop.
                        vendasVendedor.Rentab += linha.ValorDespesaRentabilidade;
                        vendasVendedor.PrecoPublico += linha.PrecoPublico;
                        vendasVendedor.CustoFinanceiro += linha.CustoFinanceiro;

                        // Name and code are set only from current-period rows.
                        vendasVendedor.NomeVendedor = linha.NomeVendedor;
                        vendasVendedor.Vendedor = linha.Vendedor;
                    }
                    else
                    {
                        // The previous-month pass only adds to VendasMesAnterior and leaves every
                        // other total alone.
                        vendasVendedor.VendasMesAnterior += filtroPecasVendedor.ConsiderarIpiIcmsStValorVenda ? linha.ValorVenda + linha.ValorICMSRetido + linha.ValorIPI : linha.ValorVenda;
                    }

                    // A new model is added to the list only once; later rows update it through the
                    // reference found above.
                    if (!listaVendasVendedor.Any(pv => pv.Vendedor == vendasVendedor.Vendedor))
                    {
                        listaVendasVendedor.Add(vendasVendedor);
                    }
                }
            }

            // Runs after sales are merged and before returns, so sellers that appear only in
            // returns never get objectives and keep ValorObjetivo at its default.
            foreach (var itemRetorno in listaVendasVendedor)
            {
                double valorObjetivo = 0;
                double quantidadeObjetivo = 0;
                double lucroObjetivo = 0;
                // Looks up objectives for the requested period and the branch parsed from
                // codigoFilial, and returns them through the out parameters.
                objetivoVendedorModulo.BuscaObjetivosVendedor((int)itemRetorno.Vendedor, consultaFiltro.dataInicio, consultaFiltro.dataFim, 
                    out valorObjetivo, out quantidadeObjetivo, out lucroObjetivo, 
                    int.Parse(empresa), int.Parse(revenda), consultaFiltro.empresaRevenda);

                // The double objectives are turned into decimal by formatting and parsing text,
                // both in the current culture.
                itemRetorno.ValorObjetivo = decimal.Parse(valorObjetivo.ToString());
                itemRetorno.QuantidadeObjetivo = decimal.Parse(quantidadeObjetivo.ToString());
                itemRetorno.LucroObjetivo = decimal.Parse(lucroObjetivo.ToString());

                // Starting difference against the objective; returns reduce it further below.
                itemRetorno.DiferencaValor = itemRetorno.Vendas - itemRetorno.ValorObjetivo;
            }

            // Relatorio de devolucoes de venda
            string sqlDevVendas = string.Empty;
            // Returns run through the same one or two passes as sales, driven by the same
            // EIS_PARAMETRO flag.
            for (int tipoLinhaDev = 1; tipoLinhaDev <= LoopingConsultas; tipoLinhaDev++)
            {
                if (tipoLinhaDev == 1)
                {
                    consultas.TryGetValue(SQL_DEVOLUCOES_VENDA_VENDEDOR, out sqlDevVendas);
                }
                else
                {
                    consultas.TryGetValue(SQL_DEVOLUCOES_VENDA_VENDEDOR_MES_ANTERIOR, out sqlDevVendas);
                }
                foreach (var linha in Conexao.GetInstance().ObterLista<ConsultaPecasVendedorVendasModel>(sqlDevVendas))
                {
                    // A seller with returns but no sales in the period gets a new model, which
                    // ends with negative totals.
                    var vendasVendedor = listaVendasVendedor.FirstOrDefault(pv => pv.Vendedor == linha.Vendedor) ?? new PecasVendasVendedorModel();

                    // Name and code are filled from the return row only when no sales row has set
                    // them.
                    vendasVendedor.NomeVendedor = vendasVendedor.NomeVendedor ?? linha.NomeVendedor;
                    vendasVendedor.Vendedor = vendasVendedor.Vendedor == 0 ? linha.Vendedor : vendasVendedor.Vendedor;

                    if (tipoLinhaDev == 1)
                    {
                        // The sale value is computed once, because it is taken off both Vendas and
                        // DiferencaValor.
                        decimal valorVenda = filtroPecasVendedor.ConsiderarIpiIcmsStValorVenda ? linha.ValorVenda + linha.ValorICMSRetido + linha.ValorIPI : linha.ValorVenda;
                        vendasVendedor.Vendas -= valorVenda;
                        // Every figure added for a sale is subtracted here with the same option
                        // rules, so a fully returned invoice nets to zero.
                        vendasVendedor.Custos -= filtroPecasVendedor.OpcoesDeCusto == (int)PecasVendedorOpcoesDeCustoEnum.Calculado ? linha.CustoRentabilidade : linha.Custo;
                        vendasVendedor.Impostos -= linha.ValorPIS + linha.ValorCOFINS;
                        vendasVendedor.Impostos -= filtroPecasVendedor.ConsiderarICMSImpostos ? linha.ValorICMS : decimal.Zero;
                        vendasVendedor.Impostos -= filtroPecasVendedor.ConsiderarValorIpiImpostos ? linha.ValorIPI : decimal.Zero;
                        vendasVendedor.Frete -= linha.ValorFrete;
                        vendasVendedor.FretePF -= linha.ValorFretePF;
                        vendasVendedor.Fretes -= linha.ValorFrete + linha.ValorFretePF;
                        // Keeps DiferencaValor equal to Vendas minus ValorObjetivo after returns.
                        vendasVendedor.DiferencaValor -= valorVenda;
                        vendasVendedor.ValorDeveria -= linha.ValorDeveria;
                        vendasVendedor.Rentab -= linha.ValorDespesaRentabilidade;
                        vendasVendedor.PrecoPublico -= linha.PrecoPublico;
                        vendasVendedor.CustoFinanceiro -= linha.CustoFinanceiro;
                    }
                    else
                    {
                        // Previous-month returns reduce only VendasMesAnterior.
                        vendasVendedor.VendasMesAnterior -= filtroPecasVendedor.ConsiderarIpiIcmsStValorVenda ? linha.ValorVenda + linha.ValorICMSRetido + linha.ValorIPI : linha.ValorVenda;
                    }

                    if (!listaVendasVendedor.Any(pv => pv.Vendedor == vendasVendedor.Vendedor))
                    {
                        listaVendasVendedor.Add(vendasVendedor);
                    }
                }
            }

            // Derives margins from the net totals. With Vendas 1000, Custos 600, Impostos 150 and
            // FretePF 20, Rentabilidade is 230. With Frete 30 and a summed expense of 50, Rentab
            // becomes 1000 − 30 − (600 + 150 + 50) = 170.
            foreach (var itemRetorno in listaVendasVendedor)
            {
                // The += starts from the model's initial value, because this loop runs once per
                // model.
                itemRetorno.Rentabilidade += itemRetorno.Vendas - (itemRetorno.Custos + itemRetorno.Impostos + itemRetorno.FretePF);
                if (filtroPecasVendedor.ConsiderarCustoFinanceiroRentabilidade)
                {
                    itemRetorno.Rentabilidade -= itemRetorno.CustoFinanceiro;
                }
                // Overwrites the expense total collected in Rentab with the margin after freight,
                // costs, taxes and that expense.
                itemRetorno.Rentab = itemRetorno.Vendas - itemRetorno.Frete - (itemRetorno.Custos + itemRetorno.Impostos + itemRetorno.Rentab);
                if (filtroPecasVendedor.ConsiderarCustoFinanceiroRentabilidade)
                {
                    itemRetorno.Rentab -= itemRetorno.CustoFinanceiro;
                }

                // The 0.001 threshold avoids dividing by zero. With zero or negative net sales,
                // for example when returns exceed sales, the percentages keep their prior value
                // before rounding. For the example above this gives 23 and 17.
                if (itemRetorno.Vendas >= 0.001m)
                {
                    itemRetorno.RentabilidadePercentual = (itemRetorno.Rentabilidade / itemRetorno.Vendas) * 100;

                    // The guard checks sales after freight, but the percentage is divided by
                    // Vendas.
                    if ((itemRetorno.Vendas - itemRetorno.Frete) > 0)
                    {
                        itemRetorno.RentabPercentual = (itemRetorno.Rentab / itemRetorno.Vendas) * 100;
                    }
                }

                // Two-decimal rounding on decimal uses round-half-to-even, so 12.345 becomes 12.34
                // and 12.355 becomes 12.36.
                itemRetorno.RentabilidadePercentual = Math.Round(itemRetorno.RentabilidadePercentual, 2);
                itemRetorno.RentabPercentual = Math.Round(itemRetorno.RentabPercentual, 2);
            }

            return listaVendasVendedor;
        }

        /// <summary>
        /// Returns one analytic row per sales invoice followed by one per return invoice, with
        /// return values negated. Only the current-period keys are read.
        /// </summary>
        public List<PecasVendasVendedorAnaliticoModel> ExecutaConsultaPecasVendedorAnalitico(Dictionary<string, string> consultas,
                                                                                             GerencialConsultaModel consultaFiltro, FiltrosPecasVendedor filtroPecasVendedor)
        {

            // Same "empresa.revenda" format rule as the summary path.
            string empresa = consultaFiltro.codigoFilial.Split(".")[0];
            string revenda = consultaFiltro.codigoFilial.Split(".")[1];
            bool ma_vendedores = Conexao.GetInstance().GetScalar<string>($@"SELECT VENDAS_MA_VENDEDORES FROM EIS_PARAMETRO WHERE EMPRESA = {int.Parse(empresa)} AND REVENDA = {int.Parse(revenda)} ") == "S";
            string sql = string.Empty;
            List<PecasVendasVendedorAnaliticoModel> listaVendasVendedorAnalitico = new List<PecasVendasVendedorAnaliticoModel>();

            // Relatorio de vendas
            consultas.TryGetValue(SQL_VENDAS_VENDEDOR, out sql);

            foreach (var linha in Conexao.GetInstance().ObterLista<ConsultaPecasVendedorVendasModel>(sql))
            {
                // Rows are not merged; each query row becomes its own analytic entry.
                var analiticoVendas = new PecasVendasVendedorAnaliticoModel();

                analiticoVendas.Empresa = linha.Empresa;
                analiticoVendas.Revenda = linha.Revenda;
                analiticoVendas.Vendedor = linha.Vendedor;
                analiticoVendas.NomeVendedor = linha.NomeVendedor;
                analiticoVendas.NomeVendedorOrd = linha.NomeVendedor;
                analiticoVendas.DataEntradaSaida = linha.DataEntradaSaida;
                analiticoVendas.NumeroNotaFiscal = linha.NumeroNotaFiscal;
                analiticoVendas.NomeCliente = linha.NomeCliente;

                // Same sale-value rule as the summary, so per-invoice values add up to the
                // summary's Vendas.
                analiticoVendas.ValorVenda = filtroPecasVendedor.ConsiderarIpiIcmsStValorVenda ? linha.ValorVenda + linha.ValorICMSRetido + linha.ValorIPI : linha.ValorVenda;
                analiticoVendas.ValorDeveria = linha.ValorDeveria;
                analiticoVendas.PrecoPublico = linha.PrecoPublico;
                analiticoVendas.ValorFrete = linha.ValorFrete;
                if (filtroPecasVendedor.OpcoesDeCusto == (int)PecasVendedorOpcoesDeCustoEnum.Calculado)
                {
                    analiticoVendas.Custo = linha.CustoRentabilidade;
                }
                else
                {
                    analiticoVendas.Custo = linha.Custo;
                }
                analiticoVendas.ValorFretePF = linha.ValorFretePF;
                analiticoVendas.DespesaForm = linha.ValorDespesaRentabilidade;
                analiticoVendas.ValorICMS = linha.ValorICMS;
                analiticoVendas.ValorPIS = linha.ValorPIS;
                analiticoVendas.ValorCOFINS = linha.ValorCOFINS;
                analiticoVendas.CustoFinanceiro = linha.CustoFinanceiro;
                // Financial cost lowers the margins only when
                // ConsiderarCustoFinanceiroRentabilidade is on; CustoFinanceiro itself is always
                // reported.
                var custoFinanceiro = 0m;

                if (filtroPecasVendedor.ConsiderarCustoFinanceiroRentabilidade)
                {
                    custoFinanceiro = linha.CustoFinanceiro;
                }

                // Same tax rule as the summary: PIS and COFINS always, ICMS and IPI by option.
                var imposto = linha.ValorPIS + linha.ValorCOFINS;
                imposto += filtroPecasVendedor.ConsiderarICMSImpostos ? linha.ValorICMS : decimal.Zero;
                imposto += filtroPecasVendedor.ConsiderarValorIpiImpostos ? linha.ValorIPI : decimal.Zero;

                // Margins use the same cost choice as Custo. Rentabilidade takes away cost, taxes
                // and FretePF; Rentab takes away item freight, expense, cost and taxes.
                if (filtroPecasVendedor.OpcoesDeCusto == (int)PecasVendedorOpcoesDeCustoEnum.Calculado)
                {
                    analiticoVendas.Rentabilidade = analiticoVendas.ValorVenda - custoFinanceiro - (imposto + linha.CustoRentabilidade + linha.ValorFretePF);
                    analiticoVendas.Rentab = analiticoVendas.ValorVenda - custoFinanceiro - linha.ValorFrete - (imposto + linha.ValorDespesaRentabilidade + linha.CustoRentabilidade);
                }
                else
                {
                    analiticoVendas.Rentabilidade = analiticoVendas.ValorVenda - custoFinanceiro - (imposto + linha.Custo + linha.ValorFretePF);
                    analiticoVendas.Rentab = analiticoVendas.ValorVenda - custoFinanceiro - linha.ValorFrete - (imposto + linha.ValorDespesaRentabilidade + linha.Custo);
                }

                // Percentages are set only for positive sales above 0.001. RentabPercentual
                // divides by sales less freight, unlike the summary. Sale 500, freight 50 and
                // Rentab 90 give 90 / 450 × 100 = 20.
                if (analiticoVendas.ValorVenda > 0.001m)
                {
                    analiticoVendas.PctRentabilidade = (analiticoVendas.Rentabilidade / analiticoVendas.ValorVenda) * 100;
                    // A sale exactly equal to its freight would divide by zero, so that case is
                    // skipped.
                    if ((analiticoVendas.ValorVenda - analiticoVendas.ValorFrete) != 0)
                    {
                        analiticoVendas.RentabPercentual = (analiticoVendas.Rentab / (analiticoVendas.ValorVenda - analiticoVendas.ValorFrete)) * 100;
                    }
                }

                // Sales rows are appended in the order the query returns them, by seller name.
                listaVendasVendedorAnalitico.Add(analiticoVendas);
            }

            // Relatorio de devolucoes de venda
            string sqlDevVendas = string.Empty;
            // Only the current-period returns query is run.
            consultas.TryGetValue(SQL_DEVOLUCOES_VENDA_VENDEDOR, out sqlDevVendas);

            // Return rows are added as negative entries; their margin and percentage fields are
            // not computed and keep their defaults.
            foreach (var linha in Conexao.GetInstance().ObterLista<ConsultaPecasVendedorVendasModel>(sqlDevVendas))
            {
                var analiticoVendas = new PecasVendasVendedorAnaliticoModel();

                analiticoVendas.Empresa = linha.Empresa;
                analiticoVendas.Revenda = linha.Revenda;
                analiticoVendas.Vendedor = linha.Vendedor;
                analiticoVendas.NomeVendedor = linha.NomeVendedor;
                analiticoVendas.NomeVendedorOrd = linha.NomeVendedor;
                analiticoVendas.DataEntradaSaida = linha.DataEntradaSaida;
                analiticoVendas.NumeroNotaFiscal = linha.NumeroNotaFiscal;
                analiticoVendas.NomeCliente = linha.NomeCliente;
                // Negating each figure lets a consumer sum sales and return rows directly to reach
                // net values.
                analiticoVendas.ValorVenda = (filtroPecasVendedor.ConsiderarIpiIcmsStValorVenda ? linha.ValorVenda + linha.ValorICMSRetido + linha.ValorIPI : linha.ValorVenda) * -1;
                analiticoVendas.ValorDeveria = linha.ValorDeveria * -1;
                analiticoVendas.PrecoPublico = linha.PrecoPublico * -1;
                analiticoVendas.ValorFrete = linha.ValorFrete * -1;
                if (filtroPecasVendedor.OpcoesDeCusto == (int)PecasVendedorOpcoesDeCustoEnum.Calculado)
                {
                    analiticoVendas.Custo = linha.CustoRentabilidade * -1;
                }
                else
                {
                    analiticoVendas.Custo = linha.Custo * -1;
                }
                analiticoVendas.ValorFretePF = linha.ValorFretePF * -1;
                analiticoVendas.DespesaForm = linha.ValorDespesaRentabilidade * -1;
                analiticoVendas.ValorICMS = linha.ValorICMS * -1;
                analiticoVendas.ValorPIS = linha.ValorPIS * -1;
                analiticoVendas.ValorCOFINS = linha.ValorCOFINS * -1;
                analiticoVendas.CustoFinanceiro = linha.CustoFinanceiro * -1;
                listaVendasVendedorAnalitico.Add(analiticoVendas);
            }

            // The list holds all sales rows first, then all return rows, with no further sorting.
            return listaVendasVendedorAnalitico;
        }
    }
}
