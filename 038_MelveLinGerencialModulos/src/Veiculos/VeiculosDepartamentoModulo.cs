/*
 * Builds a per-department vehicle sales report as one DataTable from SQL run through Conexao. A
 * movement query, optionally joined by UNION with direct sales under departments 995 and 996,
 * yields grouped rows that CalculaLucroVeiculo prices. Rows with TIPO 'S' are summed into their
 * department's current-window or MA columns and into running totals; any other TIPO goes only into
 * return totals. A stock query then fills the quantity columns, SUB-TOTAL (997), DEVOLUÇÕES (998)
 * and TOTAL (999) rows are appended, and a last pass derives profit and percentage columns.
 */
#nullable disable
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Extensions;
using MelveLin.Utils.Gerencial;
using MelveLin.Utils.Geral;
using System;
using System.Data;
using System.Text.RegularExpressions;

namespace MelveLin.Gerencial.Modulos.Veiculos
{
    /// <summary>
    /// Classe que manipula, consulta e busca informações referente ao 
    /// Relatório Gerencial de venda
    /// </summary>
    public class VeiculosDepartamentoModulo
    {
        /// <summary>
        /// Consulta todos os veiculos
        /// </summary>
        /// <param name="dataInicio">Data inicio da pesquisa</param>
        /// <param name="dataFim">Data fim da pesquisa</param>
        /// <param name="empresaRevenda">Empresa RevendaOrigem onde busca as informações</param>
        /// <param name="TransDevolucao">Itens referente a devolução</param>
        /// <param name="SituacaoEstoque">Itens referente a situação</param>
        /// <param name="TransVendaInterna">Itens referente a vendas internas</param>
        /// <param name="Cortesia">Itens referente a cortesia</param>
        /// <param name="Familia">Itens referente a familia</param>
        /// <param name="ConsiderarRevenda">Diferente de zero filtra pela empresa e revenda de origem</param>
        /// <param name="VendaDireta">Venda Direta</param>
        /// <param name="DeptoVeiculo">Departamento do veiculo</param>
        /// <param name="ImprimirSomentePeriodo">Imprimir somente o periodo</param>
        /// <param name="NovoUsado">0 - novos, 1 - usados, outro valor - todos</param>
        /// <returns>Retorna os valores da pesquisa</returns>
        public DataTable ConsultaVeiculosDepartamento(DateTime dataInicio, DateTime dataFim, string empresaRevenda, 
            string TransDevolucao, string SituacaoEstoque, string TransVendaInterna, string Cortesia, 
            string Familia, int ConsiderarRevenda, bool VendaDireta, int NovoUsado, string DeptoVeiculo,
            bool ImprimirSomentePeriodo)
        {
            // DES_DEPARTAMENTO and SQL are reassigned many times. DES_DEPARTAMENTO takes each
            // row's label, from the NOME column or from the fixed texts for 995 and 996. SQL holds
            // first the movement query and then the stock query.
            string SQL, DES_DEPARTAMENTO, listaVeiculos = "";
            // QUANTIDADE sums only the stock rows that pass the situation or localization test,
            // while r_QtdEstoqueTotal sums every stock row returned. The two differ whenever that
            // test drops some rows. DEPARTAMENTO and QTD_VEICULO are overwritten for each result
            // row.
            int DEPARTAMENTO, QTD_VEICULO, QUANTIDADE = 0, r_QtdEstoqueTotal = 0;

            // valores do registro corrente
            double r_VendaMes = 0, r_VendaMesPres = 0, r_CustoMes = 0,
                r_CustoMesHist = 0, r_CustoMesPres = 0, r_CortesiaMes = 0,
                r_VendaInternaMes = 0, r_VendaInternaMAnt = 0,
                r_LucroPerH = 0, r_LucroPerP = 0, r_LucroBrutoH = 0,
                r_LucroBrutoP = 0, r_LucroGerencialH = 0, r_LucroGerencialP = 0;

            // totais das vendas
            double r_VendaDia = 0, r_CustoDia = 0,
                totVendaMes = 0, totVendaMesPres = 0, totCustoMes = 0,
                totCustoMesHist = 0, totCustoMesPres = 0, totCortesiaMes = 0,
                totVendaInternaMes = 0, totLucroPerH = 0, totLucroPerP = 0,
                totLucroBrutoH = 0, totLucroBrutoP = 0, totLucroGerencialH = 0,
                totLucroGerencialP = 0,
                totVendaMA = 0, totVendaMAPres = 0, totCustoMA = 0,
                totCustoMAHist = 0, totCustoMAPres = 0, totCortesiaMA = 0,
                totVendaInternaMA = 0, totLucroPerHMA = 0, totLucroPerPMA = 0,
                totLucroBrutoHMA = 0, totLucroBrutoPMA = 0, totLucroGerencialHMA = 0,
                totLucroGerencialPMA = 0;
            // The sales counters feed the SUB-TOTAL row as they are. After the matching return
            // counters are subtracted, they also feed the TOTAL row, so no second pass over the
            // department rows is needed.
            int totQtdVda = 0, totQtdVdaMA = 0;

            // totais das devoluções
            double devVendaDia = 0, devCustoDia = 0,
                devVendaMes = 0, devVendaMesPres = 0, devCustoMes = 0,
                devCustoMesHist = 0, devCustoMesPres = 0, devCortesiaMes = 0,
                devVendaInternaMes = 0, devLucroPerH = 0, devLucroPerP = 0,
                devLucroBrutoH = 0, devLucroBrutoP = 0, devLucroGerencialH = 0,
                devLucroGerencialP = 0,
                devVendaMA = 0, devVendaMAPres = 0, devCustoMA = 0,
                devCustoMAHist = 0, devCustoMAPres = 0, devCortesiaMA = 0,
                devVendaInternaMA = 0, devLucroPerHMA = 0, devLucroPerPMA = 0,
                devLucroBrutoHMA = 0, devLucroBrutoPMA = 0, devLucroGerencialHMA = 0,
                devLucroGerencialPMA = 0;
            // The return counters gather rows whose TIPO is not 'S'. They are kept positive while
            // summing and are negated only when the DEVOLUÇÕES row is written.
            int devQtdVda = 0, devQtdVdaMA = 0;

            // Most of the parameters are copied into m_-prefixed locals, and the query building
            // and reading loops read these copies; TransDevolucao is also tested directly when the
            // transaction-type filter is chosen.
            string m_Devolucao = TransDevolucao;
            string m_Situacao = SituacaoEstoque;

            int m_ConsiderarRevenda = ConsiderarRevenda;
            bool m_VendaDireta = VendaDireta;

            string m_EmpRevenda = empresaRevenda;
            // EmpRevendaIsEmpty is computed once. Together with the IsNullOrEmpty checks at each
            // use, a null or empty empresaRevenda adds no company/resale condition to any of the
            // queries.
            bool EmpRevendaIsEmpty = m_EmpRevenda == "";

            // Every query applies the same rule: 0 adds NOVO_USADO = 'N', 1 adds NOVO_USADO = 'U',
            // and any other value adds no condition at all.
            int m_NovoUsado = NovoUsado;
            string m_Departamento_Veiculo = DeptoVeiculo;
            bool m_ImprimirSomentePeriodo = ImprimirSomentePeriodo;

            int iRegContaProp = 0;
            // BancoDados is read once and passed to every CNPUtils.DataPSql call and to the
            // internal-sale SQL helper, so all date literals are produced for the database the
            // connection reports.
            string BancoDados = Conexao.BancoDados();
            #region Layout Relatório
            DataSet _DadosRelatorio = new DataSet();
            _DadosRelatorio.Tables.Add("VEICULO_DEPARTAMENTO");

            _DadosRelatorio.Tables[0].Columns.Add("DES_DEPARTAMENTO");
            // DEPARTAMENTO is the second column added, index 1, which is the column the primary
            // key below refers to.
            _DadosRelatorio.Tables[0].Columns.Add("DEPARTAMENTO");
            _DadosRelatorio.Tables[0].Columns.Add("VENDA_DIA");
            _DadosRelatorio.Tables[0].Columns.Add("VENDA_MES");
            _DadosRelatorio.Tables[0].Columns.Add("CUSTO_DIA");
            _DadosRelatorio.Tables[0].Columns.Add("CUSTO_MES");
            _DadosRelatorio.Tables[0].Columns.Add("RENTABILIDADE");
            _DadosRelatorio.Tables[0].Columns.Add("RENTABILIDADE_PER");
            _DadosRelatorio.Tables[0].Columns.Add("VENDA_MA");
            _DadosRelatorio.Tables[0].Columns.Add("CUSTO_MA");
            _DadosRelatorio.Tables[0].Columns.Add("RENTABILIDADE_MA");
            _DadosRelatorio.Tables[0].Columns.Add("QUANTIDADE_VDA");
            _DadosRelatorio.Tables[0].Columns.Add("QUANTIDADE_ESTOQUE");
            _DadosRelatorio.Tables[0].Columns.Add("RENTABILIDADE_MA_PER");
            _DadosRelatorio.Tables[0].Columns.Add("QUANTIDADE_VDA_MA");
            _DadosRelatorio.Tables[0].Columns.Add("QTDE_ESTOQUE_TOTAL");
            _DadosRelatorio.Tables[0].Columns.Add("RENTABILIDADE_LIQ");
            _DadosRelatorio.Tables[0].Columns.Add("RENTABILIDADE_LIQ_PER");
            _DadosRelatorio.Tables[0].Columns.Add("RENTABILIDADE_LIQ_MA");
            _DadosRelatorio.Tables[0].Columns.Add("RENTABILIDADE_LIQ_MA_PER");
            _DadosRelatorio.Tables[0].Columns.Add("VENDA_MES_PRES");
            _DadosRelatorio.Tables[0].Columns.Add("VENDA_MA_PRES");
            _DadosRelatorio.Tables[0].Columns.Add("CUSTO_MES_HIST");
            _DadosRelatorio.Tables[0].Columns.Add("CUSTO_MES_PRES");
            _DadosRelatorio.Tables[0].Columns.Add("CUSTO_MA_HIST");
            _DadosRelatorio.Tables[0].Columns.Add("CUSTO_MA_PRES");
            _DadosRelatorio.Tables[0].Columns.Add("DES_DEPARTAMENTO_ORD");
            _DadosRelatorio.Tables[0].Columns.Add("_ORDEMLINHA");
            _DadosRelatorio.Tables[0].Columns.Add("CORTESIA_MES");
            _DadosRelatorio.Tables[0].Columns.Add("CORTESIA_MA");
            _DadosRelatorio.Tables[0].Columns.Add("VENDA_INTERNA_MES");
            _DadosRelatorio.Tables[0].Columns.Add("VENDA_INTERNA_MA");
            _DadosRelatorio.Tables[0].Columns.Add("LUCROPERH");
            _DadosRelatorio.Tables[0].Columns.Add("LUCROPERP");
            _DadosRelatorio.Tables[0].Columns.Add("LUCROBRUTOH");
            _DadosRelatorio.Tables[0].Columns.Add("LUCROBRUTOP");
            _DadosRelatorio.Tables[0].Columns.Add("LUCROGERENCIALH");
            _DadosRelatorio.Tables[0].Columns.Add("LUCROGERENCIALP");
            _DadosRelatorio.Tables[0].Columns.Add("PERLUCROPERH");
            _DadosRelatorio.Tables[0].Columns.Add("PERLUCROPERP");
            _DadosRelatorio.Tables[0].Columns.Add("PERLUCROBRUTOH");
            _DadosRelatorio.Tables[0].Columns.Add("PERLUCROBRUTOP");
            _DadosRelatorio.Tables[0].Columns.Add("PERLUCROGERENCIALH");
            _DadosRelatorio.Tables[0].Columns.Add("PERLUCROGERENCIALP");
            _DadosRelatorio.Tables[0].Columns.Add("LUCROPERHMA");
            _DadosRelatorio.Tables[0].Columns.Add("LUCROPERPMA");
            _DadosRelatorio.Tables[0].Columns.Add("LUCROBRUTOHMA");
            _DadosRelatorio.Tables[0].Columns.Add("LUCROBRUTOPMA");
            _DadosRelatorio.Tables[0].Columns.Add("LUCROGERENCIALHMA");
            _DadosRelatorio.Tables[0].Columns.Add("LUCROGERENCIALPMA");
            _DadosRelatorio.Tables[0].Columns.Add("PERLUCROPERHMA");
            _DadosRelatorio.Tables[0].Columns.Add("PERLUCROPERPMA");
            _DadosRelatorio.Tables[0].Columns.Add("PERLUCROBRUTOHMA");
            _DadosRelatorio.Tables[0].Columns.Add("PERLUCROBRUTOPMA");
            _DadosRelatorio.Tables[0].Columns.Add("PERLUCROGERENCIALHMA");
            _DadosRelatorio.Tables[0].Columns.Add("PERLUCROGERENCIALPMA");
            // DEPARTAMENTO is the primary key, so Rows.Find(DEPARTAMENTO) returns the one existing
            // row for a department, and a department can never get a second row. The SUB-TOTAL,
            // DEVOLUÇÕES and TOTAL rows use the keys 997, 998 and 999 and are added only after all
            // lookups are done.
            _DadosRelatorio.Tables[0].PrimaryKey = new DataColumn[] { _DadosRelatorio.Tables[0].Columns[1] };

            DataSet _DadosTotalCondicaoPagto = new DataSet();
            // The payment-condition table is keyed by DEPARTAMENTO and CONDICAO together, so each
            // department holds one row per condition, including condition 99999, which carries the
            // trade-in counts.
            _DadosTotalCondicaoPagto.Tables.Add("TOTAL_C_PAG_DEP");

            _DadosTotalCondicaoPagto.Tables[0].Columns.Add("DEPARTAMENTO");
            _DadosTotalCondicaoPagto.Tables[0].Columns.Add("CONDICAO");
            _DadosTotalCondicaoPagto.Tables[0].Columns.Add("DESCRICAO");
            _DadosTotalCondicaoPagto.Tables[0].Columns.Add("VALOR");
            _DadosTotalCondicaoPagto.Tables[0].Columns.Add("PERCENTUAL");
            _DadosTotalCondicaoPagto.Tables[0].Columns.Add("QUANTIDADE");
            _DadosTotalCondicaoPagto.Tables[0].PrimaryKey = new DataColumn[] { _DadosTotalCondicaoPagto.Tables[0].Columns[0], _DadosTotalCondicaoPagto.Tables[0].Columns[1] };
            #endregion
            #region parametros
            // The movement query returns one row per department, date, contact, operation,
            // original operation, company, resale, vehicle and transaction type, as set by its
            // GROUP BY. When VendaDireta is set, this SELECT list must stay in step, column by
            // column, with the direct-sale SELECT added after UNION.
            SQL = "select CAST(FMC.DEPARTAMENTO AS INTEGER) DEPARTAMENTO, " +
                "        DEP.NOME, " +
                "        FMC.DTA_ENTRADA_SAIDA, " +
                "        FMC.CONTATO, " +
                "        FMC.FATOPERACAO, " +
                "        FMC.FATOPERACAO_ORIGINAL, " +
                "        FMV.EMPRESA, " +
                "        FMV.REVENDA, " +
                "        FMV.VEICULO, " +
                "        TT.TIPO, " +
                "        TT.SUBTIPO_TRANSACAO, " +
                "        count(VEI.VEICULO) QTD_VEICULO, ";

            // When Cortesia is given, CORTESIA sums LCBC.VALOR, an alias that can only come from
            // the join MontaSqlLucroBruto appends further down. Otherwise a constant zero keeps
            // the column present, so the reading loop can access it in both cases.
            if (string.IsNullOrEmpty(Cortesia) == false)
            {
                SQL += "CAST(SUM(LCBC.VALOR) AS NUMERIC(13,2)) CORTESIA, ";
            }
            else
            {
                SQL += "CAST(0 AS NUMERIC(13,2)) CORTESIA, ";
            }

            // Each internal-sale column is the difference of two summed values whose aliases come
            // from the joins built by MontaSqlVendaInterna. COALESCE turns a missing join match
            // into 0 instead of a null that would spread through the sum. Without
            // TransVendaInterna, both columns are constant zero.
            if (string.IsNullOrEmpty(TransVendaInterna) == false)
            {
                SQL += "CAST(SUM(COALESCE(VINI1.VALOR,0)) AS NUMERIC(13, 2)) - CAST(SUM(COALESCE(VINI2.VALOR,0)) AS NUMERIC(13, 2)) VAL_VENDA_INTERNA, " +
                       "   CAST(SUM(COALESCE(VINA1.VALOR,0)) AS NUMERIC(13, 2)) - CAST(SUM(COALESCE(VINA2.VALOR,0)) AS NUMERIC(13, 2)) VAL_VENDA_INTERNA_MA, ";
            }
            else
            {
                SQL += "CAST(0 AS NUMERIC(13,2)) VAL_VENDA_INTERNA, " +
                       "  CAST(0 AS NUMERIC(13,2)) VAL_VENDA_INTERNA_MA,";
            }

            // The present-value and historical-cost expressions are SQL fragments from
            // FuncoesGeraisUtils built over the PRO and VEI aliases, so both aliases must stay in
            // the FROM clause. FME joins the capa to the capa of its original operation through
            // FATOPERACAO_ORIGINAL. PRO is then matched on COALESCE of FME and FMC keys, so a
            // movement that has an original operation looks up the proposal by that operation's
            // company, resale and contact.
            SQL +=  "        (sum(FMV.VAL_TOTAL) - sum(FMV.VAL_DESCONTO)) VALOR_VENDA, " +
                    "        sum(FMV.VAL_CUSTO) VALOR_CUSTO, " +
                    "        sum(" +  FuncoesGeraisUtils.MontaSQLValorPresenteVenda("PRO", "VEI") + ") VALOR_VENDA_PRES, " +
                    "        SUM(" + FuncoesGeraisUtils.MontaSQLValorCustoHistorico("PRO", "VEI") + ") VALOR_CUSTO_HIST, " +
                    "       SUM(" + FuncoesGeraisUtils.MontaSQLValorCustoPresente("PRO", "VEI") + ") VALOR_CUSTO_PRES " +
                    "from FAT_MOVIMENTO_CAPA FMC " +
                    "      inner join (select EMPRESA, REVENDA, NUMERO_NOTA_FISCAL, SERIE_NOTA_FISCAL, TIPO_TRANSACAO, " +
                    "                         CONTADOR, VEICULO, VAL_TOTAL, VAL_DESCONTO, VAL_CUSTO " +
                    "                       from FAT_MOVIMENTO_VEICULO) FMV " +
                    "                                                            on (FMV.EMPRESA            = FMC.EMPRESA " +
                    "                                                            and FMV.REVENDA            = FMC.REVENDA " +
                    "                                                            and FMV.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL " +
                    "                                                            and FMV.SERIE_NOTA_FISCAL  = FMC.SERIE_NOTA_FISCAL " +
                    "                                                            and FMV.TIPO_TRANSACAO     = FMC.TIPO_TRANSACAO " +
                    "                                                            and FMV.CONTADOR           = FMC.CONTADOR) " +
                    "      inner join (select EMPRESA, VEICULO, CHASSI, MODELO, NOVO_USADO, VAL_PRESENTE_VENDA " +
                    "                            from VEI_VEICULO) VEI " +
                    "                                                            on (VEI.EMPRESA = FMV.EMPRESA " +
                    "                                                            and VEI.VEICULO = FMV.VEICULO) " +
                    "      inner join (select EMPRESA, MODELO, FAMILIA" +
                    "                            from VEI_MODELO) VMO " +
                    "                                                            on (VMO.EMPRESA = VEI.EMPRESA " +
                    "                                                            and VMO.MODELO  = VEI.MODELO) " +
                    "      inner join (select TIPO_TRANSACAO, TIPO, SUBTIPO_TRANSACAO " +
                    "                        from FAT_TIPO_TRANSACAO) TT " +
                    "                                                                on (TT.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO) " +
                    "      inner join (select EMPRESA, REVENDA, DEPARTAMENTO, NOME " +
                    "                        from GER_DEPARTAMENTO) DEP " +
                    "                                                                      on (DEP.EMPRESA      = FMC.EMPRESA " +
                    "                                                                and DEP.REVENDA      = FMC.REVENDA " +
                    "                                                                and DEP.DEPARTAMENTO = FMC.DEPARTAMENTO) " +
                    "      left outer join (select empresa, revenda, contato, fatoperacao " +
                    "                              from fat_movimento_capa) FME " +
                    "                                                               on (fme.empresa = fmc.empresa " +
                    "                                                               and fme.revenda = fmc.revenda " +
                    "                                                               and fme.fatoperacao = fmc.fatoperacao_original) " +
                "      left outer join (select EMPRESA, REVENDA, PROPOSTA, NEGOCIACAO_FINAL, CONTATO, SITUACAO, "+
                "                           DTA_CALCULO_CUSTEIO, VAL_PRESENTE_VENDA, EMPRESA_VEICULO, VEICULO "+
                "                       from VEI_PROPOSTA) PRO" +
                "                                                                      on (PRO.EMPRESA = coalesce(FME.EMPRESA, FMC.EMPRESA) " +
                "                                                              and PRO.REVENDA = coalesce(FME.REVENDA, FMC.REVENDA) " +
                "                                                              and PRO.CONTATO = coalesce(FME.CONTATO, FMC.CONTATO) " +
                "                                                              and PRO.SITUACAO != '8') ";

            // The optional joins are placed after the fixed FROM list and before WHERE, the only
            // point where they can introduce their aliases. MontaSqlLucroBruto receives 'C' and
            // the Cortesia list.
            if (string.IsNullOrEmpty(Cortesia) == false)
            {
                SQL += ConsultaGerencialUtils.MontaSqlLucroBruto("C", Cortesia);
            }
            if (string.IsNullOrEmpty(TransVendaInterna) == false)
            {
                // Two internal-sale joins are appended, one built with 'I' and one with 'A'. They
                // supply the aliases used by VAL_VENDA_INTERNA and VAL_VENDA_INTERNA_MA in the
                // SELECT list.
                SQL += ConsultaGerencialUtils.MontaSqlVendaInterna("I", TransVendaInterna, dataInicio, dataInicio, BancoDados) +
                    ConsultaGerencialUtils.MontaSqlVendaInterna("A", TransVendaInterna, dataInicio, dataInicio, BancoDados);
            }

            // Only capas with STATUS 'F' are read. Every later filter is appended with a leading
            // AND, so this base condition must stay first.
            SQL += " where FMC.STATUS  = 'F' ";
            // With ConsiderarRevenda non-zero, the company/resale list is tested against
            // FMC.EMPRESA_ORIGEM and FMC.REVENDA_ORIGEM; with zero, against FMC.EMPRESA and
            // FMC.REVENDA. The condition text itself comes from GeralUtils.SQLEmpresaRevenda.
            if ((string.IsNullOrEmpty(m_EmpRevenda) == false) && (!EmpRevendaIsEmpty))
            {
                if (m_ConsiderarRevenda != 0)
                {
                    SQL += "   and ( " + GeralUtils.SQLEmpresaRevenda(m_EmpRevenda, "FMC.EMPRESA_ORIGEM", "FMC.REVENDA_ORIGEM", 2) + ")";
                }
                else
                {
                    SQL += " and (" + GeralUtils.SQLEmpresaRevenda(m_EmpRevenda, "FMC.EMPRESA", "FMC.REVENDA", 2) + ")";
                }
            }
            if (m_NovoUsado == 0)
            {
                SQL += "   and VEI.NOVO_USADO = 'N'";
            }
            else if (m_NovoUsado == 1)
            {
                SQL += "   and VEI.NOVO_USADO = 'U'";
            }
            // Familia is placed directly into an IN list. ValidaListaIn throws ArgumentException,
            // before any query runs, unless the value is a comma-separated list of numbers or
            // quoted strings, such as 10,20 or 'A','B'.
            if (string.IsNullOrEmpty(Familia) == false)
            {
                SQL += "   and VMO.FAMILIA IN (" + ValidaListaIn(Familia, nameof(Familia)) + ")";
            }
            // Without TransDevolucao, the query accepts TIPO 'S' with SUBTIPO 'N' or TIPO 'E' with
            // SUBTIPO 'D'. With it, the second alternative becomes the given TIPO_TRANSACAO codes,
            // prepared by ConsultaGerencialUtils.PreparaIn. Whatever the source, the loop later
            // splits rows by TIPO: 'S' feeds department lines, and anything else feeds the return
            // totals.
            if (string.IsNullOrEmpty(TransDevolucao) == true)
            {
                SQL += "   and ((TT.TIPO = 'S' " +
                    "         and TT.SUBTIPO_TRANSACAO = 'N') " +
                    "        or " +
                    "        (TT.TIPO = 'E' " +
                    "        and TT.SUBTIPO_TRANSACAO = 'D')) ";
            }
            else
            {
                SQL +=   "   and ((TT.TIPO = 'S' " +
                         "         and TT.SUBTIPO_TRANSACAO = 'N') " +
                         "         or " +
                         "         (TT.TIPO_TRANSACAO in (" + ConsultaGerencialUtils.PreparaIn(m_Devolucao) + ")))";
            }
            // The flag chooses how the two date windows are built. If dataInicio and dataFim share
            // month and year, the second window is the same range moved by SomaMes(-1). If they
            // span months, the second window is the whole month before dataInicio, from
            // PrimeiroDia to UltimoDia. The query always fetches both windows at once, and the
            // loop separates them later.
            if (m_ImprimirSomentePeriodo)
            {
                //se for apenas mês responsa de 01 a 30 ?mesmo mes e Mes Anterior
                if ((dataInicio.Month == dataFim.Month) && (dataInicio.Year == dataFim.Year))
                {
                    SQL += "   and ((FMC.DTA_ENTRADA_SAIDA between " + CNPUtils.DataPSql(dataInicio, BancoDados) + " and " + CNPUtils.DataPSql(dataFim, BancoDados) + ") " +
                    " or (FMC.DTA_ENTRADA_SAIDA between " + CNPUtils.DataPSql(dataInicio.SomaMes(-1), BancoDados) + " and " + CNPUtils.DataPSql(dataFim.SomaMes(-1), BancoDados) + "))";
                }
                else
                {
                    SQL += "   and ((FMC.DTA_ENTRADA_SAIDA between " + CNPUtils.DataPSql(dataInicio, BancoDados) + " and " + CNPUtils.DataPSql(dataFim, BancoDados) + ") " +
                    " or (FMC.DTA_ENTRADA_SAIDA between " + CNPUtils.DataPSql(dataInicio.SomaMes(-1).PrimeiroDia(), BancoDados) + " and " + CNPUtils.DataPSql(dataInicio.SomaMes(-1).UltimoDia(), BancoDados) + "))";
                }
            }
            else
            {
                // Without the flag, dataInicio plays no part: the current window runs from
                // PrimeiroDia of dataFim's month up to dataFim, and the second window from
                // PrimeiroDia of the month returned by SomaMes(-1) up to dataFim moved by
                // SomaMes(-1). For a dataFim on day 20, the current window covers days 1 to 20 of
                // that month.
                SQL += "   and ((FMC.DTA_ENTRADA_SAIDA between " + CNPUtils.DataPSql(dataFim.PrimeiroDia(), BancoDados) + " and " + CNPUtils.DataPSql(dataFim, BancoDados) + ") " +
                       " or (FMC.DTA_ENTRADA_SAIDA between " + CNPUtils.DataPSql(dataFim.SomaMes(-1).PrimeiroDia(), BancoDados) + " and " + CNPUtils.DataPSql(dataFim.SomaMes(-1), BancoDados) + "))";
            }
            if (string.IsNullOrEmpty(m_Departamento_Veiculo) == false)
            {
                // DeptoVeiculo goes through the same ValidaListaIn check as Familia before being
                // placed in the IN list on FMC.DEPARTAMENTO. The ArgumentException names the
                // DeptoVeiculo parameter.
                SQL += " and FMC.DEPARTAMENTO in (" + ValidaListaIn(m_Departamento_Veiculo, nameof(DeptoVeiculo)) + ")";
            }
            // The GROUP BY lists all eleven non-aggregated columns that come before QTD_VEICULO in
            // the SELECT. A column added to that part of the SELECT must also be added here.
            SQL += " group by FMC.DEPARTAMENTO, DEP.NOME, FMC.DTA_ENTRADA_SAIDA, FMC.CONTATO, " +
                    " FMC.FATOPERACAO, FMC.FATOPERACAO_ORIGINAL, FMV.EMPRESA, FMV.REVENDA, " +
                    " FMV.VEICULO, TT.TIPO, TT.SUBTIPO_TRANSACAO ";

            // VendaDireta adds a second SELECT read from VEI_VEICULO, GER_DEPARTAMENTO and
            // FAT_VENDEDOR with no invoice capa. UNION needs the same number and order of columns,
            // which is why CONTATO, FATOPERACAO, FATOPERACAO_ORIGINAL, TIPO and SUBTIPO_TRANSACAO
            // are constants here. As a plain UNION, identical rows from the two SELECTs collapse
            // into one.
            if (m_VendaDireta == true)
            {
                // TIPO_VENDA 'F' maps to department 995 and any other value to 996. The WHERE
                // below admits only 'D' and 'F', so 996 holds the 'D' rows. The reading loop
                // labels these numbers VENDA FROTISTA and VENDA DIRETA instead of using the
                // GER_DEPARTAMENTO name.
                SQL += " union select cast(case VEI.TIPO_VENDA when 'F' then 995 else 996 " +
                       "                  end as INTEGER) DEPARTAMENTO, " +
                       " DEP.NOME, VEI.DTA_VENDA DTA_ENTRADA_SAIDA, " +
                       " CAST(0 AS INTEGER) CONTATO, " +
                       " CAST(0 AS INTEGER) FATOPERACAO, " +
                       " CAST(0 AS INTEGER) FATOPERACAO_ORIGINAL, " +
                       " VEI.EMPRESA, " +
                       " VEI.REVENDA_ORIGEM REVENDA , " +
                       "  VEI.VEICULO, " +
                       " cast('S' as VarChar(1)) TIPO, " +
                       " cast('N' as VarChar(1)) SUBTIPO_TRANSACAO, " +
                       " count(VEI.VEICULO) QTD_VEICULO, ";
                // CORTESIA and both internal-sale columns are zero for direct sales whatever
                // Cortesia and TransVendaInterna hold. TIPO is fixed to 'S', so every direct-sale
                // row is handled as a sale and never as a return.
                SQL += "CAST(SUM(0) AS NUMERIC(13,2)) CORTESIA, ";

                SQL += "CAST(SUM(0) AS NUMERIC(13,2)) VAL_VENDA_INTERNA, CAST(SUM(0) AS NUMERIC(13,2)) VAL_VENDA_INTERNA_MA,";

                // VAL_PRESENTE_VENDA serves as both VALOR_VENDA and VALOR_VENDA_PRES, and
                // VAL_COMPRA fills all three cost columns, so for 995 and 996 rows the nominal and
                // present figures are the same.
                SQL += " sum (VEI.VAL_PRESENTE_VENDA) VALOR_VENDA, " +
                       " sum (VEI.VAL_COMPRA) VALOR_CUSTO, " +
                       " sum (VEI.VAL_PRESENTE_VENDA) VALOR_VENDA_PRES, " +
                       " sum (VEI.VAL_COMPRA) VALOR_CUSTO_HIST, " +
                       " sum (VEI.VAL_COMPRA) VALOR_CUSTO_PRES " +
                       " from VEI_VEICULO VEI, " +
                       "     FAT_VENDEDOR VEN, " +
                       "      GER_DEPARTAMENTO DEP " +
                       " where VEI.EMPRESA = DEP.EMPRESA " +
                       " and   VEI.REVENDA_ORIGEM = DEP.REVENDA " +
                       " and   VEI.DEPARTAMENTO = DEP.DEPARTAMENTO " +
                       " and   VEI.EMPRESA_VENDEDOR_VD = VEN.EMPRESA " +
                       " and   VEI.REVENDA_VENDEDOR_VD = VEN.REVENDA " +
                       " and   VEI.VENDEDOR_VD = VEN.VENDEDOR " +
                       " and   VEI.DTA_NOTIFICACAO_CREDITO IS NOT NULL " +
                       " and   VEI.VENDEDOR_VD IS NOT NULL " +
                       " and   VEI.TIPO_VENDA IN ('D', 'F')";
                // The direct-sale branch applies the company/resale and NOVO_USADO filters,
                // matching company on VEI.EMPRESA and VEI.REVENDA_ORIGEM whatever
                // ConsiderarRevenda holds. The Familia, DeptoVeiculo and transaction-type filters
                // are not applied here.
                if ((string.IsNullOrEmpty(m_EmpRevenda) == false) & (!EmpRevendaIsEmpty))
                {
                    SQL += " and ( " + GeralUtils.SQLEmpresaRevenda(m_EmpRevenda, "VEI.EMPRESA", "VEI.REVENDA_ORIGEM", 2) + ")";
                }
                if (m_NovoUsado == 0)
                {
                    SQL += "   and VEI.NOVO_USADO = 'N'";
                }
                else if (m_NovoUsado == 1)
                {
                    SQL += "   and VEI.NOVO_USADO = 'U'";
                }

                // The same window rules as the invoice branch are repeated against VEI.DTA_VENDA,
                // so both halves of the UNION cover the same date ranges. A change to one set of
                // windows has to be made in both places.
                if (m_ImprimirSomentePeriodo)
                {
                    //se for apenas mês responsa de 01 a 30 ?mesmo mes e Mes Anterior
                    if ((dataInicio.Month == dataFim.Month) && (dataInicio.Year == dataFim.Year))
                    {
                        SQL += "   and ((VEI.DTA_VENDA between " + CNPUtils.DataPSql(dataInicio, BancoDados) + " and " + CNPUtils.DataPSql(dataFim, BancoDados) + ") " +
                        " or (VEI.DTA_VENDA between " + CNPUtils.DataPSql(dataInicio.SomaMes(-1), BancoDados) + " and " + CNPUtils.DataPSql(dataFim.SomaMes(-1), BancoDados) + "))";
                    }
                    else
                    {
                        SQL += "   and ((VEI.DTA_VENDA between " + CNPUtils.DataPSql(dataInicio, BancoDados) + " and " + CNPUtils.DataPSql(dataFim, BancoDados) + ") " +
                        " or (VEI.DTA_VENDA between " + CNPUtils.DataPSql(dataInicio.SomaMes(-1).PrimeiroDia(), BancoDados) + " and " + CNPUtils.DataPSql(dataInicio.SomaMes(-1).UltimoDia(), BancoDados) + "))";
                    }
                }
                else
                {
                    SQL += "   and ((VEI.DTA_VENDA between " + CNPUtils.DataPSql(dataFim.PrimeiroDia(), BancoDados) + " and " + CNPUtils.DataPSql(dataFim, BancoDados) + ") " +
                           " or (VEI.DTA_VENDA between " + CNPUtils.DataPSql(dataFim.SomaMes(-1).PrimeiroDia(), BancoDados) + " and " + CNPUtils.DataPSql(dataFim.SomaMes(-1), BancoDados) + "))";
                }

                // Direct sales are grouped per department number, name, sale date, company, origin
                // resale and vehicle, which are the non-aggregated columns of this SELECT.
                SQL += " group by case VEI.TIPO_VENDA when 'F' then 995 else 996 end, " +
                      "           DEP.NOME, VEI.DTA_VENDA, VEI.EMPRESA , VEI.REVENDA_ORIGEM, VEI.VEICULO";
            }
            #endregion
            // GetData receives null for its second argument because every value is already written
            // into the SQL text. The result is checked for null and for an empty first table
            // before any row is read.
            DataSet _dadosMovimentoVeiculo = Conexao.GetInstance().GetData(SQL, null, false);

            if (_dadosMovimentoVeiculo != null && _dadosMovimentoVeiculo.Tables[0].Rows.Count > 0)
            {
                foreach (DataRow r in _dadosMovimentoVeiculo.Tables[0].Rows)
                {
                    if (!string.IsNullOrEmpty(listaVeiculos))
                        listaVeiculos = listaVeiculos + "," + r["VEICULO"];
                    else
                        listaVeiculos = r["VEICULO"].ToString();
                }

                // Each result row is one grouped movement. Its values are read into r_ locals and
                // priced by CalculaLucroVeiculo. A TIPO 'S' row then goes to its department row,
                // in the current-window or MA columns, and to the matching totals; any other row
                // goes only to the return totals.
                foreach (DataRow fRegistro in _dadosMovimentoVeiculo.Tables[0].Rows)
                {
                    DEPARTAMENTO = fRegistro["DEPARTAMENTO"].ToString().ToInt();
                    // DTA_ENTRADA_SAIDA is converted from its string form with the pt-Br culture.
                    // dtaentrsaida then decides the day columns and the window the row belongs to.
                    DateTime dtaentrsaida = new MelveLin.Infra.Utils.DateTimeBeltaro(fRegistro["DTA_ENTRADA_SAIDA"].ToString(), "pt-Br").ToDateTime();
                    int month = dtaentrsaida.Month;
                    // VALOR_VENDA is VAL_TOTAL minus VAL_DESCONTO, summed in SQL: a total of 52000
                    // with a 2000 discount gives 50000.
                    r_VendaMes = fRegistro["VALOR_VENDA"].ToString().ToDouble();
                    r_CustoMes = fRegistro["VALOR_CUSTO"].ToString().ToDouble();
                    r_CustoMesHist = fRegistro["VALOR_CUSTO_HIST"].ToString().ToDouble();
                    r_CustoMesPres = fRegistro["VALOR_CUSTO_PRES"].ToString().ToDouble();
                    QTD_VEICULO = fRegistro["QTD_VEICULO"].ToString().ToInt();
                    r_CortesiaMes = fRegistro["CORTESIA"].ToString().ToDouble();
                    r_VendaInternaMes = fRegistro["VAL_VENDA_INTERNA"].ToString().ToDouble();
                    r_VendaInternaMAnt = fRegistro["VAL_VENDA_INTERNA_MA"].ToString().ToDouble();
                    // A present-value sale of zero or less falls back to the nominal sale. For
                    // example, VALOR_VENDA_PRES 0 and VALOR_VENDA 50000 give r_VendaMesPres 50000,
                    // so the present-value percentages never divide by a missing present value
                    // when a nominal sale exists.
                    if (fRegistro["VALOR_VENDA_PRES"].ToString().ToDouble() > 0)
                    {
                        r_VendaMesPres = fRegistro["VALOR_VENDA_PRES"].ToString().ToDouble();
                    }
                    else
                    {
                        r_VendaMesPres = fRegistro["VALOR_VENDA"].ToString().ToDouble();
                    }
                    // The synthetic direct-sale departments get fixed labels, since their NOME
                    // comes from the vehicle's real department row in GER_DEPARTAMENTO.
                    if (DEPARTAMENTO == 995)
                    {
                        DES_DEPARTAMENTO = "VENDA FROTISTA";
                    }
                    else if (DEPARTAMENTO == 996)
                    {
                        DES_DEPARTAMENTO = "VENDA DIRETA";
                    }
                    else
                    {
                        DES_DEPARTAMENTO = fRegistro["NOME"].ToString();
                    }

                    RetornaCalculaLucroVeiculo calculo = new RetornaCalculaLucroVeiculo();

                    // CalculaLucroVeiculo receives the vehicle's company, resale and code together
                    // with both sale figures, and returns the six profit values copied below. The
                    // H values are later divided by nominal sales, and the P values by
                    // present-value sales.
                    calculo = ConsultaGerencialUtils.CalculaLucroVeiculo(fRegistro["EMPRESA"]?.ToString(), fRegistro["REVENDA"]?.ToString(), fRegistro["VEICULO"]?.ToString(), r_VendaMesPres, r_VendaMes);

                    r_LucroPerH = calculo.rLucroH;
                    r_LucroBrutoH = calculo.rLucroBrutoH;
                    r_LucroGerencialH = calculo.rLucroGerencialH;
                    r_LucroPerP = calculo.rLucroP;
                    r_LucroBrutoP = calculo.rLucroBrutoP;
                    r_LucroGerencialP = calculo.rLucroGerencialP;

                    // Only TIPO 'S' rows reach department rows. A department seen for the first
                    // time gets a row with every monetary and count column set to 0, so the
                    // additions below never start from an empty string. QUANTIDADE_VDA_MA is not
                    // set here and has its own empty check further down.
                    if (fRegistro["TIPO"]?.ToString() == "S")
                    {
                        DataRow linha = _DadosRelatorio.Tables[0].Rows.Find(DEPARTAMENTO);
                        if (linha == null)
                        {
                            linha = _DadosRelatorio.Tables[0].NewRow();
                            linha["_ORDEMLINHA"] = "1 - VENDAS";
                            linha["DEPARTAMENTO"] = DEPARTAMENTO;
                            linha["DES_DEPARTAMENTO"] = DES_DEPARTAMENTO;
                            linha["VENDA_DIA"] = 0;
                            linha["CUSTO_DIA"] = 0;
                            linha["VENDA_MES"] = 0;
                            linha["VENDA_MES_PRES"] = 0;
                            linha["CUSTO_MES"] = 0;
                            linha["CUSTO_MES_HIST"] = 0;
                            linha["CUSTO_MES_PRES"] = 0;
                            linha["CORTESIA_MES"] = 0;
                            linha["CORTESIA_MA"] = 0;
                            linha["VENDA_INTERNA_MES"] = 0;
                            linha["VENDA_INTERNA_MA"] = 0;
                            linha["VENDA_MA"] = 0;
                            linha["VENDA_MA_PRES"] = 0;
                            linha["CUSTO_MA"] = 0;
                            linha["CUSTO_MA_HIST"] = 0;
                            linha["CUSTO_MA_PRES"] = 0;
                            linha["QUANTIDADE_VDA"] = 0;
                            linha["LUCROPERH"] = 0;
                            linha["LUCROPERP"] = 0;
                            linha["LUCROBRUTOH"] = 0;
                            linha["LUCROBRUTOP"] = 0;
                            linha["LUCROGERENCIALH"] = 0;
                            linha["LUCROGERENCIALP"] = 0;
                            linha["LUCROPERHMA"] = 0;
                            linha["LUCROPERPMA"] = 0;
                            linha["LUCROBRUTOHMA"] = 0;
                            linha["LUCROBRUTOPMA"] = 0;
                            linha["LUCROGERENCIALHMA"] = 0;
                            linha["LUCROGERENCIALPMA"] = 0;
                            _DadosRelatorio.Tables[0].Rows.Add(linha);
                        }
                        // A sale dated exactly on dataFim (date part only) also goes into the day
                        // columns. This check is separate from the window test below, so such a
                        // sale is counted in both the day and the month figures.
                        if (dtaentrsaida.Date == dataFim.Date)
                        {
                            linha["VENDA_DIA"] = linha["VENDA_DIA"].ToString().ToDouble() + r_VendaMes;
                            linha["CUSTO_DIA"] = linha["CUSTO_DIA"].ToString().ToDouble() + r_CustoMes;

                            r_VendaDia += r_VendaMes;
                            r_CustoDia += r_CustoMes;
                        }
                        
                        // The window test decides between current and MA columns. With
                        // ImprimirSomentePeriodo, a row is current when its date lies between
                        // dataInicio and dataFim inclusive; without the flag, when its month
                        // number equals dataFim's. Rows from the query's second window fail the
                        // test and land in the MA columns.
                        if ((m_ImprimirSomentePeriodo && (dtaentrsaida.Date >= dataInicio.Date &&
                            dtaentrsaida.Date <= dataFim.Date)) || (!m_ImprimirSomentePeriodo && (month == dataFim.Month)))
                        {
                            linha["CORTESIA_MES"] = linha["CORTESIA_MES"].ToString().ToDouble() + r_CortesiaMes;
                            linha["VENDA_INTERNA_MES"] = linha["VENDA_INTERNA_MES"].ToString().ToDouble() + r_VendaInternaMes;
                            linha["VENDA_MES"] = linha["VENDA_MES"].ToString().ToDouble() + r_VendaMes;
                            linha["VENDA_MES_PRES"] = linha["VENDA_MES_PRES"].ToString().ToDouble() + r_VendaMesPres;
                            linha["CUSTO_MES"] = linha["CUSTO_MES"].ToString().ToDouble() + r_CustoMes;
                            linha["CUSTO_MES_HIST"] = linha["CUSTO_MES_HIST"].ToString().ToDouble() + r_CustoMesHist;
                            linha["CUSTO_MES_PRES"] = linha["CUSTO_MES_PRES"].ToString().ToDouble() + r_CustoMesPres;
                            // QUANTIDADE_VDA adds QTD_VEICULO, the count(VEI.VEICULO) of the
                            // grouped row, rather than counting result rows.
                            linha["QUANTIDADE_VDA"] = linha["QUANTIDADE_VDA"].ToString().ToInt() + QTD_VEICULO;
                            linha["LUCROPERH"] = linha["LUCROPERH"].ToString().ToDouble() + r_LucroPerH;
                            linha["LUCROPERP"] = linha["LUCROPERP"].ToString().ToDouble() + r_LucroPerP;
                            linha["LUCROBRUTOH"] = linha["LUCROBRUTOH"].ToString().ToDouble() + r_LucroBrutoH;
                            linha["LUCROBRUTOP"] = linha["LUCROBRUTOP"].ToString().ToDouble() + r_LucroBrutoP;
                            linha["LUCROGERENCIALH"] = linha["LUCROGERENCIALH"].ToString().ToDouble() + r_LucroGerencialH;
                            linha["LUCROGERENCIALP"] = linha["LUCROGERENCIALP"].ToString().ToDouble() + r_LucroGerencialP;

                            // Each addition to the department row is repeated on a tot variable,
                            // so SUB-TOTAL equals the sum of the department rows' current-window
                            // values.
                            totVendaMes += r_VendaMes;
                            totCortesiaMes += r_CortesiaMes;
                            totVendaInternaMes += r_VendaInternaMes;
                            totVendaMesPres += r_VendaMesPres;
                            totCustoMes += r_CustoMes;
                            totCustoMesHist += r_CustoMesHist;
                            totCustoMesPres += r_CustoMesPres;
                            totQtdVda += QTD_VEICULO;
                            totLucroPerP += r_LucroPerP;
                            totLucroPerH += r_LucroPerH;
                            totLucroBrutoP += r_LucroBrutoP;
                            totLucroBrutoH += r_LucroBrutoH;
                            totLucroGerencialP += r_LucroGerencialP;
                            totLucroGerencialH += r_LucroGerencialH;

                            // Each current-window sale triggers a payment query. Rows for 995 and
                            // 996 read VEI_PAGAMENTO through the vehicle's proposal and its final
                            // negotiation; invoiced rows read FAT_OPERACAO_CONDICAO for the row's
                            // FATOPERACAO. Both forms add, by UNION, a row with condition 99999
                            // whose QTD_USADO_TROCA counts the appraisals on the matching
                            // proposals.
                            string p;
                            if ((DEPARTAMENTO == 995) || (DEPARTAMENTO == 996))
                            {
                                // EMPRESA and REVENDA pass through ToInt before being joined into
                                // the text, so only their integer form reaches the SQL. VEICULO
                                // has each single quote doubled so that it stays inside its string
                                // literal.
                                p = "SELECT PG.CONDICAO, CP.DES_CONDICAO,  " +
                                        "       PG.VAL_PAGAMENTO VALOR, CAST(0 AS INTEGER) QTD_USADO_TROCA"
                                    + "  FROM VEI_PROPOSTA PP, "
                                    + "       VEI_PAGAMENTO PG, "
                                    + "       FAT_CONDICAO_PAGAMENTO CP "
                                    + " WHERE PP.EMPRESA = PG.EMPRESA "
                                    + "   AND PP.REVENDA = PG.REVENDA "
                                    + "   AND PP.PROPOSTA = PG.PROPOSTA "
                                    + "   AND PP.NEGOCIACAO_FINAL = PG.NEGOCIACAO "
                                    + "   AND PG.EMPRESA = CP.EMPRESA "
                                    + "   AND PG.CONDICAO = CP.CONDICAO "
                                    + "   AND PP.EMPRESA=" + fRegistro["EMPRESA"].ToString().ToInt().ToString()
                                    + "   AND PP.REVENDA=" + fRegistro["REVENDA"].ToString().ToInt().ToString()
                                    + "   AND PP.VEICULO='" + fRegistro["VEICULO"].ToString().Replace("'", "''") + "'"
                                    + " UNION "
                                    + "select 99999, CAST('USADOS NA TROCA' AS VARCHAR(30)), 0.00, count(*) "
                                    + "  from vei_proposta pp,"
                                    + "       vei_avaliacao_proposta ap "
                                    + " where pp.empresa =" + fRegistro["EMPRESA"].ToString().ToInt().ToString()
                                    + "   and pp.revenda =" + fRegistro["REVENDA"].ToString().ToInt().ToString()
                                    + "   and pp.veiculo ='" + fRegistro["VEICULO"].ToString().Replace("'", "''") + "'"
                                    + "   and pp.empresa = ap.empresa "
                                    + "   and pp.revenda = ap.revenda "
                                    + "   and pp.proposta = ap.proposta ";
                            }
                            else
                            {
                                // For invoiced sales, the trade-in count is matched on the
                                // proposal's CONTATO, taken from the row, rather than on the
                                // vehicle code used in the direct-sale form.
                                p = "SELECT OC.CONDICAO, CP.DES_CONDICAO,  "
                                    + "       OC.VAL_OPERACAO_CONDICAO VALOR, CAST(0 AS INTEGER) QTD_USADO_TROCA"
                                    + "  FROM FAT_OPERACAO_CONDICAO OC, "
                                    + "       FAT_CONDICAO_PAGAMENTO CP "
                                    + " WHERE OC.EMPRESA = CP.EMPRESA "
                                    + "   AND OC.CONDICAO = CP.CONDICAO "
                                    + "   AND OC.EMPRESA=" + fRegistro["EMPRESA"].ToString().ToInt().ToString()
                                    + "   AND OC.REVENDA=" + fRegistro["REVENDA"].ToString().ToInt().ToString()
                                    + "   AND OC.OPERACAO='" + fRegistro["FATOPERACAO"].ToString().Replace("'", "''") + "'"
                                    + " UNION "
                                    + "select 99999, CAST('USADOS NA TROCA' AS VARCHAR(30)), 0.00, count(*) "
                                    + "  from vei_proposta pp,"
                                    + "       vei_avaliacao_proposta ap "
                                    + " where pp.empresa =" + fRegistro["EMPRESA"].ToString().ToInt().ToString()
                                    + "   and pp.revenda =" + fRegistro["REVENDA"].ToString().ToInt().ToString()
                                    + "   and pp.contato ='" + fRegistro["CONTATO"].ToString().Replace("'", "''") + "'"
                                    + "   and pp.empresa = ap.empresa "
                                    + "   and pp.revenda = ap.revenda "
                                    + "   and pp.proposta = ap.proposta ";
                            }
                            // One query runs for each current-window sale row, so the number of
                            // database calls grows with the number of such rows.
                            DataSet _dadosProposta = Conexao.GetInstance().GetData(p, null, false);

                            if (_dadosProposta != null && _dadosProposta.Tables[0].Rows.Count > 0)
                            {
                                foreach (DataRow fProposta in _dadosProposta.Tables[0].Rows)
                                {
                                    // The key array follows the table's primary-key order,
                                    // DEPARTAMENTO then CONDICAO. A missing row is created with
                                    // VALOR and PERCENTUAL 0 and QUANTIDADE null, and is added to
                                    // the table only after its values are set.
                                    object[] chave = new object[2];
                                    chave[0] = DEPARTAMENTO;
                                    chave[1] = fProposta["CONDICAO"].ToString().ToInt();
                                    bool inclusao = false;

                                    DataRow regra = _DadosTotalCondicaoPagto.Tables[0].Rows.Find(chave);
                                    if (regra == null)
                                    {
                                        regra = _DadosTotalCondicaoPagto.Tables[0].NewRow();
                                        regra["DEPARTAMENTO"] = DEPARTAMENTO;
                                        regra["CONDICAO"] = fProposta["CONDICAO"].ToString().ToInt();
                                        regra["DESCRICAO"] = fProposta["DES_CONDICAO"].ToString();
                                        regra["PERCENTUAL"] = 0;
                                        regra["VALOR"] = 0;
                                        regra["QUANTIDADE"] = null;

                                        inclusao = true;
                                    }
                                    // VALOR accumulates across every sale of the department paid
                                    // under that condition: 30000 and 20000 under the same
                                    // condition give 50000.
                                    regra["VALOR"] = regra["VALOR"].ToString().ToDouble() + fProposta["VALOR"].ToString().ToDouble();
                                    // QUANTIDADE starts empty, so the first contribution is stored
                                    // as it is and later ones are added. For the 99999 row this
                                    // sums the trade-in counts; for the other conditions it adds
                                    // the constant 0.
                                    if (string.IsNullOrEmpty(regra["QUANTIDADE"].ToString()))
                                    {
                                        regra["QUANTIDADE"] = fProposta["QTD_USADO_TROCA"].ToString().ToInt();
                                    }
                                    else
                                    {
                                        regra["QUANTIDADE"] = regra["QUANTIDADE"].ToString().ToInt() + fProposta["QTD_USADO_TROCA"].ToString().ToInt();
                                    }

                                    // Rows.Add runs only for a new key. A row returned by Find is
                                    // already in the table and is updated in place.
                                    if (inclusao)
                                    {
                                        _DadosTotalCondicaoPagto.Tables[0].Rows.Add(regra);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Rows outside the current window feed the MA columns. Internal sale
                            // uses VAL_VENDA_INTERNA_MA here, while cortesia reuses the row's
                            // single CORTESIA value, since the query exposes only one cortesia
                            // column.
                            linha["CORTESIA_MA"] = linha["CORTESIA_MA"].ToString().ToDouble() + r_CortesiaMes;
                            linha["VENDA_INTERNA_MA"] = linha["VENDA_INTERNA_MA"].ToString().ToDouble() + r_VendaInternaMAnt;
                            linha["VENDA_MA"] = linha["VENDA_MA"].ToString().ToDouble() + r_VendaMes;
                            linha["VENDA_MA_PRES"] = linha["VENDA_MA_PRES"].ToString().ToDouble() + r_VendaMesPres;
                            linha["CUSTO_MA"] = linha["CUSTO_MA"].ToString().ToDouble() + r_CustoMes;
                            linha["CUSTO_MA_HIST"] = linha["CUSTO_MA_HIST"].ToString().ToDouble() + r_CustoMesHist;
                            linha["CUSTO_MA_PRES"] = linha["CUSTO_MA_PRES"].ToString().ToDouble() + r_CustoMesPres;
                            // QUANTIDADE_VDA_MA is not set when the row is created, so the first
                            // contribution is stored directly and later ones are added to it.
                            if (string.IsNullOrEmpty(linha["QUANTIDADE_VDA_MA"].ToString()))
                            {
                                linha["QUANTIDADE_VDA_MA"] = QTD_VEICULO;
                            }
                            else
                            {
                                linha["QUANTIDADE_VDA_MA"] = linha["QUANTIDADE_VDA_MA"].ToString().ToInt() + QTD_VEICULO;
                            }
                            linha["LUCROPERHMA"] = linha["LUCROPERHMA"].ToString().ToDouble() + r_LucroPerH;
                            linha["LUCROPERPMA"] = linha["LUCROPERPMA"].ToString().ToDouble() + r_LucroPerP;
                            linha["LUCROBRUTOHMA"] = linha["LUCROBRUTOHMA"].ToString().ToDouble() + r_LucroBrutoH;
                            linha["LUCROBRUTOPMA"] = linha["LUCROBRUTOPMA"].ToString().ToDouble() + r_LucroBrutoP;
                            linha["LUCROGERENCIALHMA"] = linha["LUCROGERENCIALHMA"].ToString().ToDouble() + r_LucroGerencialH;
                            linha["LUCROGERENCIALPMA"] = linha["LUCROGERENCIALPMA"].ToString().ToDouble() + r_LucroGerencialP;

                            // These MA totals mirror the department additions above and feed the
                            // MA columns of SUB-TOTAL and TOTAL.
                            totCortesiaMA += r_CortesiaMes;
                            totVendaInternaMA += r_VendaInternaMAnt;
                            totVendaMA += r_VendaMes;
                            totVendaMAPres += r_VendaMesPres;
                            totCustoMA += r_CustoMes;
                            totCustoMAHist += r_CustoMesHist;
                            totCustoMAPres += r_CustoMesPres;
                            totQtdVdaMA += QTD_VEICULO;
                            totLucroPerPMA += r_LucroPerP;
                            totLucroPerHMA += r_LucroPerH;
                            totLucroBrutoPMA += r_LucroBrutoP;
                            totLucroBrutoHMA += r_LucroBrutoH;
                            totLucroGerencialPMA += r_LucroGerencialP;
                            totLucroGerencialHMA += r_LucroGerencialH;
                        }
                    }
                    else
                    {
                        // Rows whose TIPO is not 'S' are returns. They never touch a department
                        // row and are gathered, still positive, in the dev variables, split by the
                        // same day and window tests that sales use.
                        if (dtaentrsaida.Date == dataFim.Date)
                        {
                            devVendaDia = devVendaDia + r_VendaMes;
                            devCustoDia = devCustoDia + r_CustoMes;
                        }

                        //se for apenas mês responsa de 01 a 30 ?mesmo mes e Mes Anterior
                        if ((m_ImprimirSomentePeriodo && (dtaentrsaida >= dataInicio && dtaentrsaida <= dataFim)) ||
                            (!m_ImprimirSomentePeriodo && (dtaentrsaida.Month == dataFim.Month)))
                        {
                            // The current-window return totals are later subtracted from the sales
                            // totals to form TOTAL, and shown negated in DEVOLUÇÕES.
                            devVendaMes = devVendaMes + r_VendaMes;
                            devCustoMes = devCustoMes + r_CustoMes;
                            devCortesiaMes = devCortesiaMes + r_CortesiaMes;
                            devVendaInternaMes = devVendaInternaMes + r_VendaInternaMes;
                            devCustoMesHist = devCustoMesHist + r_CustoMesHist;
                            devCustoMesPres = devCustoMesPres + r_CustoMesPres;
                            devVendaMesPres = devVendaMesPres + r_VendaMesPres;
                            devQtdVda = devQtdVda + QTD_VEICULO;
                            devLucroPerP = devLucroPerP + r_LucroPerP;
                            devLucroPerH = devLucroPerH + r_LucroPerH;
                            devLucroBrutoP = devLucroBrutoP + r_LucroBrutoP;
                            devLucroBrutoH = devLucroBrutoH + r_LucroBrutoH;
                            devLucroGerencialP = devLucroGerencialP + r_LucroGerencialP;
                            devLucroGerencialH = devLucroGerencialH + r_LucroGerencialH;
                        }
                        else
                        {
                            // Returns outside the current window come from the second date window
                            // and feed the MA side of DEVOLUÇÕES and TOTAL.
                            devVendaMA = devVendaMA + r_VendaMes;
                            devCustoMA = devCustoMA + r_CustoMes;
                            devCortesiaMA = devCortesiaMA + r_CortesiaMes;
                            devVendaInternaMA = devVendaInternaMA + r_VendaInternaMAnt;
                            devCustoMAHist = devCustoMAHist + r_CustoMesHist;
                            devCustoMAPres = devCustoMAPres + r_CustoMesPres;
                            devVendaMAPres = devVendaMAPres + r_VendaMesPres;
                            devQtdVdaMA = devQtdVdaMA + QTD_VEICULO;
                            devLucroPerPMA = devLucroPerPMA + r_LucroPerP;
                            devLucroPerHMA = devLucroPerHMA + r_LucroPerH;
                            devLucroBrutoPMA = devLucroBrutoPMA + r_LucroBrutoP;
                            devLucroBrutoHMA = devLucroBrutoHMA + r_LucroBrutoH;
                            devLucroGerencialPMA = devLucroGerencialPMA + r_LucroGerencialP;
                            devLucroGerencialHMA = devLucroGerencialHMA + r_LucroGerencialH;
                        }
                    }
                }
            }

            // The stock query counts vehicles per department, situation and localization, leaving
            // out LOCALIZACAO 'V'. It applies the company/resale, DeptoVeiculo and NOVO_USADO
            // filters but no date filter, so the counts come from the vehicle table's current
            // contents and not from the report period.
            SQL = " select count (VEI.VEICULO) QUANTIDADE, " +
                 "         VEI.DEPARTAMENTO, " +
                 "         DEP.NOME, " +
                 "         SIT.SITUACAO, " +
                 "         SIT.LOCALIZACAO " +
                 " from   VEI_VEICULO VEI, " +
                 "        GER_DEPARTAMENTO DEP, " +
                 "        VEI_SITUACAO SIT " +
                 " where  VEI.EMPRESA = DEP.EMPRESA " +
                 " and    VEI.REVENDA_ORIGEM = DEP.REVENDA " +
                 " and    VEI.DEPARTAMENTO = DEP.DEPARTAMENTO " +
                 " and    VEI.EMPRESA = SIT.EMPRESA " +
                 " and    VEI.SITUACAO = SIT.SITUACAO " +
                 " and    SIT.LOCALIZACAO !=  'V'";

            // Stock is matched on VEI.EMPRESA and VEI.REVENDA_ORIGEM, the same columns the
            // direct-sale branch uses.
            if ((string.IsNullOrEmpty(m_EmpRevenda) == false))
            {
                if (!EmpRevendaIsEmpty)
                {
                    if (iRegContaProp != 0)
                    {
                        SQL += "   and ( " + GeralUtils.SQLEmpresaRevenda(m_EmpRevenda, "VEI.EMPRESA", "VEI.REVENDA_ORIGEM", 2) + ")";
                    }
                    else
                    {
                        SQL += " and (" + GeralUtils.SQLEmpresaRevenda(m_EmpRevenda, "VEI.EMPRESA", "VEI.REVENDA_ORIGEM", 2) + ")";
                    }
                }
            }
            if (string.IsNullOrEmpty(m_Departamento_Veiculo) == false)
            {
                // DeptoVeiculo is checked again by ValidaListaIn, here against VEI.DEPARTAMENTO.
                SQL += " and VEI.DEPARTAMENTO in (" + ValidaListaIn(m_Departamento_Veiculo, nameof(DeptoVeiculo)) + ")";
            }
            if (m_NovoUsado == 0)
            {
                SQL += "   and VEI.NOVO_USADO = 'N'";
            }
            else if (m_NovoUsado == 1)
            {
                SQL += "   and VEI.NOVO_USADO = 'U'";
            }
            SQL += " group by VEI.DEPARTAMENTO, DEP.NOME, SIT.SITUACAO, SIT.LOCALIZACAO ";
            // The first result set is no longer needed, so the stock result replaces it in the
            // same variable.
            _dadosMovimentoVeiculo = Conexao.GetInstance().GetData(SQL, null, false);

            if (_dadosMovimentoVeiculo != null && _dadosMovimentoVeiculo.Tables[0].Rows.Count > 0)
            {
                foreach (DataRow fRegistro in _dadosMovimentoVeiculo.Tables[0].Rows)
                {
                    DEPARTAMENTO = fRegistro["DEPARTAMENTO"].ToString().ToInt();
                    DES_DEPARTAMENTO = fRegistro["NOME"]?.ToString();

                    bool inclusao = false;
                    // A department that appears only in stock gets a new row with just its key,
                    // label and _ORDEMLINHA set. It is added to the table after its quantities are
                    // filled.
                    DataRow linha = _DadosRelatorio.Tables[0].Rows.Find(DEPARTAMENTO);
                    if (linha == null)
                    {
                        linha = _DadosRelatorio.Tables[0].NewRow();
                        linha["_ORDEMLINHA"] = "1 - VENDAS";
                        linha["DEPARTAMENTO"] = DEPARTAMENTO;
                        linha["DES_DEPARTAMENTO"] = DES_DEPARTAMENTO;

                        inclusao = true;
                    }
                    // Without SituacaoEstoque, only rows with LOCALIZACAO 'E' count towards
                    // QUANTIDADE_ESTOQUE. With it, a row counts when its SITUACAO text contains
                    // m_Situacao: a filter of '1' matches situations 1, 10 and 21.
                    if (string.IsNullOrEmpty(m_Situacao))
                    {
                        if (fRegistro["LOCALIZACAO"]?.ToString() == "E")
                        {
                            if (string.IsNullOrEmpty(linha["QUANTIDADE_ESTOQUE"].ToString()))
                            {
                                linha["QUANTIDADE_ESTOQUE"] = fRegistro["QUANTIDADE"].ToString().ToInt();
                            }
                            else
                            {
                                linha["QUANTIDADE_ESTOQUE"] = linha["QUANTIDADE_ESTOQUE"].ToString().ToInt() + fRegistro["QUANTIDADE"].ToString().ToInt();
                            }
                            QUANTIDADE = QUANTIDADE + fRegistro["QUANTIDADE"].ToString().ToInt();
                        }
                    }
                    else
                    {
                        if (fRegistro["SITUACAO"]?.ToString().IndexOf(m_Situacao) > -1)
                        {
                            linha["QUANTIDADE_ESTOQUE"] = linha["QUANTIDADE_ESTOQUE"].ToString().ToInt() + fRegistro["QUANTIDADE"].ToString().ToInt();
                            QUANTIDADE = QUANTIDADE + fRegistro["QUANTIDADE"].ToString().ToInt();
                        }
                    }
                    // QTDE_ESTOQUE_TOTAL and r_QtdEstoqueTotal add every stock row whatever the
                    // situation or localization test decided. For example, 5 vehicles at 'E' and 3
                    // elsewhere give QUANTIDADE_ESTOQUE 5 and QTDE_ESTOQUE_TOTAL 8.
                    r_QtdEstoqueTotal = r_QtdEstoqueTotal + fRegistro["QUANTIDADE"].ToString().ToInt();
                    if (string.IsNullOrEmpty(linha["QTDE_ESTOQUE_TOTAL"]?.ToString()))
                    {
                        linha["QTDE_ESTOQUE_TOTAL"] = fRegistro["QUANTIDADE"].ToString().ToInt();
                    }
                    else
                    {
                        linha["QTDE_ESTOQUE_TOTAL"] = linha["QTDE_ESTOQUE_TOTAL"].ToString().ToInt() + fRegistro["QUANTIDADE"].ToString().ToInt();
                    }
                    if (inclusao)
                    {
                        _DadosRelatorio.Tables[0].Rows.Add(linha);
                    }
                }
            }
            #region Totaliza
            // SUB-TOTAL takes the reserved key 997 and copies the sales totals; returns are not
            // included. Its DES_DEPARTAMENTO_ORD 'ZZZZZ1' is kept by the final pass, while
            // ordinary rows get their description as that value.
            DataRow registro3 = _DadosRelatorio.Tables[0].NewRow();
            registro3["_ORDEMLINHA"] = "SUB-TOTAL";
            registro3["DEPARTAMENTO"] = 997;
            registro3["DES_DEPARTAMENTO"] = "SUB-TOTAL";
            registro3["DES_DEPARTAMENTO_ORD"] = "ZZZZZ1";

            registro3["VENDA_DIA"] = r_VendaDia;
            registro3["CUSTO_DIA"] = r_CustoDia;
            registro3["VENDA_MES"] = totVendaMes;
            registro3["VENDA_MES_PRES"] = totVendaMesPres;
            registro3["CUSTO_MES"] = totCustoMes;
            registro3["CUSTO_MES_HIST"] = totCustoMesHist;
            registro3["CUSTO_MES_PRES"] = totCustoMesPres;
            registro3["CORTESIA_MES"] = totCortesiaMes;
            registro3["VENDA_INTERNA_MES"] = totVendaInternaMes;
            registro3["CORTESIA_MA"] = totCortesiaMA;
            registro3["VENDA_INTERNA_MA"] = totVendaInternaMA;
            registro3["VENDA_MA"] = totVendaMA;
            registro3["VENDA_MA_PRES"] = totVendaMAPres;
            registro3["CUSTO_MA"] = totCustoMA;
            registro3["CUSTO_MA_HIST"] = totCustoMAHist;
            registro3["CUSTO_MA_PRES"] = totCustoMAPres;
            registro3["QUANTIDADE_VDA"] = totQtdVda;
            registro3["QUANTIDADE_VDA_MA"] = totQtdVdaMA;
            // The stock columns of SUB-TOTAL copy QUANTIDADE and r_QtdEstoqueTotal, the same two
            // values written to TOTAL.
            registro3["QUANTIDADE_ESTOQUE"] = QUANTIDADE;
            registro3["QTDE_ESTOQUE_TOTAL"] = r_QtdEstoqueTotal;
            registro3["LUCROPERH"] = totLucroPerH;
            registro3["LUCROPERP"] = totLucroPerP;
            registro3["LUCROBRUTOH"] = totLucroBrutoH;
            registro3["LUCROBRUTOP"] = totLucroBrutoP;
            registro3["LUCROGERENCIALH"] = totLucroGerencialH;
            registro3["LUCROGERENCIALP"] = totLucroGerencialP;
            registro3["LUCROPERHMA"] = totLucroPerHMA;
            registro3["LUCROPERPMA"] = totLucroPerPMA;
            registro3["LUCROBRUTOHMA"] = totLucroBrutoHMA;
            registro3["LUCROBRUTOPMA"] = totLucroBrutoPMA;
            registro3["LUCROGERENCIALHMA"] = totLucroGerencialHMA;
            registro3["LUCROGERENCIALPMA"] = totLucroGerencialPMA;

            _DadosRelatorio.Tables[0].Rows.Add(registro3);
            #endregion

            #region Devoluções
            // DEVOLUÇÕES takes key 998 and shows each return total negated. For example,
            // devVendaMes 20000 appears as -20000 and devQtdVda 2 as -2. No stock columns are set
            // on this row.
            DataRow registro4 = _DadosRelatorio.Tables[0].NewRow();
            registro4["_ORDEMLINHA"] = "2 - DEVOLUÇÕES";
            registro4["DEPARTAMENTO"] = 998;
            registro4["DES_DEPARTAMENTO"] = "DEVOLUÇÕES";
            registro4["DES_DEPARTAMENTO_ORD"] = "ZZZZZ2";

            registro4["VENDA_DIA"] = devVendaDia * -1;
            registro4["CUSTO_DIA"] = devCustoDia * -1;
            registro4["VENDA_MES"] = devVendaMes * -1;
            registro4["VENDA_MES_PRES"] = devVendaMesPres * -1;
            registro4["CUSTO_MES"] = devCustoMes * -1;
            registro4["CUSTO_MES_HIST"] = devCustoMesHist * -1;
            registro4["CUSTO_MES_PRES"] = devCustoMesPres * -1;
            registro4["CORTESIA_MES"] = devCortesiaMes * -1;
            registro4["VENDA_INTERNA_MES"] = devVendaInternaMes * -1;
            registro4["CORTESIA_MA"] = devCortesiaMA * -1;
            registro4["VENDA_INTERNA_MA"] = devVendaInternaMA * -1;
            registro4["VENDA_MA"] = devVendaMA * -1;
            registro4["VENDA_MA_PRES"] = devVendaMAPres * -1;
            registro4["CUSTO_MA"] = devCustoMA * -1;
            registro4["CUSTO_MA_HIST"] = devCustoMAHist * -1;
            registro4["CUSTO_MA_PRES"] = devCustoMAPres * -1;
            registro4["QUANTIDADE_VDA"] = devQtdVda * -1;
            registro4["QUANTIDADE_VDA_MA"] = devQtdVdaMA * -1;
            registro4["LUCROPERH"] = devLucroPerH * -1;
            registro4["LUCROPERP"] = devLucroPerP * -1;
            registro4["LUCROBRUTOH"] = devLucroBrutoH * -1;
            registro4["LUCROBRUTOP"] = devLucroBrutoP * -1;
            registro4["LUCROGERENCIALH"] = devLucroGerencialH * -1;
            registro4["LUCROGERENCIALP"] = devLucroGerencialP * -1;
            registro4["LUCROPERHMA"] = devLucroPerHMA * -1;
            registro4["LUCROPERPMA"] = devLucroPerPMA * -1;
            registro4["LUCROBRUTOHMA"] = devLucroBrutoHMA * -1;
            registro4["LUCROBRUTOPMA"] = devLucroBrutoPMA * -1;
            registro4["LUCROGERENCIALHMA"] = devLucroGerencialHMA * -1;
            registro4["LUCROGERENCIALPMA"] = devLucroGerencialPMA * -1;

            _DadosRelatorio.Tables[0].Rows.Add(registro4);
            #endregion

            #region Totais Gerais
            // TOTAL takes key 999 and subtracts the positive return totals from the sales totals.
            // For example, totVendaMes 100000 and devVendaMes 20000 give 80000, which equals
            // SUB-TOTAL plus the negated DEVOLUÇÕES value. Stock quantities are copied unchanged.
            DataRow registro5 = _DadosRelatorio.Tables[0].NewRow();
            registro5["_ORDEMLINHA"] = "TOTAL";
            registro5["DEPARTAMENTO"] = 999;
            registro5["DES_DEPARTAMENTO"] = "TOTAL";
            registro5["DES_DEPARTAMENTO_ORD"] = "ZZZZZ3";

            registro5["VENDA_DIA"] = r_VendaDia - devVendaDia;
            registro5["CUSTO_DIA"] = r_CustoDia - devCustoDia;
            registro5["VENDA_MES"] = totVendaMes - devVendaMes;
            registro5["VENDA_MES_PRES"] = totVendaMesPres - devVendaMesPres;
            registro5["CUSTO_MES"] = totCustoMes - devCustoMes;
            registro5["CUSTO_MES_HIST"] = totCustoMesHist - devCustoMesHist;
            registro5["CUSTO_MES_PRES"] = totCustoMesPres - devCustoMesPres;
            registro5["CORTESIA_MES"] = totCortesiaMes - devCortesiaMes;
            registro5["VENDA_INTERNA_MES"] = totVendaInternaMes - devVendaInternaMes;
            registro5["CORTESIA_MA"] = totCortesiaMA - devCortesiaMA;
            registro5["VENDA_INTERNA_MA"] = totVendaInternaMA - devVendaInternaMA;
            registro5["VENDA_MA"] = totVendaMA - devVendaMA;
            registro5["VENDA_MA_PRES"] = totVendaMAPres - devVendaMAPres;
            registro5["CUSTO_MA"] = totCustoMA - devCustoMA;
            registro5["CUSTO_MA_HIST"] = totCustoMAHist - devCustoMAHist;
            registro5["CUSTO_MA_PRES"] = totCustoMAPres - devCustoMAPres;
            registro5["QUANTIDADE_VDA"] = totQtdVda - devQtdVda;
            registro5["QUANTIDADE_VDA_MA"] = totQtdVdaMA - devQtdVdaMA;
            registro5["QUANTIDADE_ESTOQUE"] = QUANTIDADE;
            registro5["QTDE_ESTOQUE_TOTAL"] = r_QtdEstoqueTotal;
            registro5["LUCROPERH"] = totLucroPerH - devLucroPerH;
            registro5["LUCROPERP"] = totLucroPerP - devLucroPerP;
            registro5["LUCROBRUTOH"] = totLucroBrutoH - devLucroBrutoH;
            registro5["LUCROBRUTOP"] = totLucroBrutoP - devLucroBrutoP;
            registro5["LUCROGERENCIALH"] = totLucroGerencialH - devLucroGerencialH;
            registro5["LUCROGERENCIALP"] = totLucroGerencialP - devLucroGerencialP;
            registro5["LUCROPERHMA"] = totLucroPerHMA - devLucroPerHMA;
            registro5["LUCROPERPMA"] = totLucroPerPMA - devLucroPerPMA;
            registro5["LUCROBRUTOHMA"] = totLucroBrutoHMA - devLucroBrutoHMA;
            registro5["LUCROBRUTOPMA"] = totLucroBrutoPMA - devLucroBrutoPMA;
            registro5["LUCROGERENCIALHMA"] = totLucroGerencialHMA - devLucroGerencialHMA;
            registro5["LUCROGERENCIALPMA"] = totLucroGerencialPMA - devLucroGerencialPMA;

            _DadosRelatorio.Tables[0].Rows.Add(registro5);
            #endregion
            // The final pass fills the derived columns on every row except 998, so DEVOLUÇÕES
            // carries no RENTABILIDADE or percentage values. It runs after SUB-TOTAL and TOTAL
            // exist, so their percentages come from their own summed values and not from an
            // average of department percentages.
            if (_DadosRelatorio != null && _DadosRelatorio.Tables[0].Rows.Count > 0)
            {
                foreach (DataRow rowTotalLinha in _DadosRelatorio.Tables[0].Rows)
                {
                    if (rowTotalLinha["DEPARTAMENTO"].ToString().ToInt() != 998)
                    {
                        // Only department rows take their description as DES_DEPARTAMENTO_ORD.
                        // SUB-TOTAL and TOTAL keep their 'ZZZZZ' values, which sort after names
                        // that compare lower under alphabetical ordering.
                        if ((rowTotalLinha["DEPARTAMENTO"].ToString().ToInt() != 999) && (rowTotalLinha["DEPARTAMENTO"].ToString().ToInt() != 997))
                        {
                            rowTotalLinha["DES_DEPARTAMENTO_ORD"] = rowTotalLinha["DES_DEPARTAMENTO"].ToString();
                        }
                        // RENTABILIDADE is sale minus cost plus cortesia minus internal sale. For
                        // example, 100000 - 90000 + 2000 - 1000 gives 11000. RENTABILIDADE_PER is
                        // then 11000 / 100000 * 100 = 11.
                        rowTotalLinha["RENTABILIDADE"] = rowTotalLinha["VENDA_MES"].ToString().ToDouble() - rowTotalLinha["CUSTO_MES"].ToString().ToDouble() + rowTotalLinha["CORTESIA_MES"].ToString().ToDouble() - rowTotalLinha["VENDA_INTERNA_MES"].ToString().ToDouble();
                        rowTotalLinha["RENTABILIDADE_MA"] = rowTotalLinha["VENDA_MA"].ToString().ToDouble() - rowTotalLinha["CUSTO_MA"].ToString().ToDouble() + rowTotalLinha["CORTESIA_MA"].ToString().ToDouble() - rowTotalLinha["VENDA_INTERNA_MA"].ToString().ToDouble();
                        // Each division is guarded by a zero test on its divisor. A sale that
                        // reads as zero gives 0% instead of the infinite or NaN result a double
                        // division by zero would produce.
                        if (RowValueIsNotZero(rowTotalLinha, "VENDA_MES"))
                        {
                            rowTotalLinha["RENTABILIDADE_PER"] = (rowTotalLinha["RENTABILIDADE"].ToString().ToDouble() / rowTotalLinha["VENDA_MES"].ToString().ToDouble()) * 100;
                        }
                        else
                        {
                            rowTotalLinha["RENTABILIDADE_PER"] = 0;
                        }
                        if (RowValueIsNotZero(rowTotalLinha, "VENDA_MA"))
                        {
                            rowTotalLinha["RENTABILIDADE_MA_PER"] = (rowTotalLinha["RENTABILIDADE_MA"].ToString().ToDouble() / rowTotalLinha["VENDA_MA"].ToString().ToDouble()) * 100;
                        }
                        else
                        {
                            rowTotalLinha["RENTABILIDADE_MA_PER"] = 0;
                        }

                        // RENTABILIDADE_LIQ uses only present-value sale and present-value cost,
                        // without cortesia or internal sale. For example, 98000 - 90000 gives 8000
                        // and a percentage of about 8.16.
                        rowTotalLinha["RENTABILIDADE_LIQ"] = rowTotalLinha["VENDA_MES_PRES"].ToString().ToDouble() - rowTotalLinha["CUSTO_MES_PRES"].ToString().ToDouble();
                        rowTotalLinha["RENTABILIDADE_LIQ_MA"] = rowTotalLinha["VENDA_MA_PRES"].ToString().ToDouble() - rowTotalLinha["CUSTO_MA_PRES"].ToString().ToDouble();

                        if (RowValueIsNotZero(rowTotalLinha, "VENDA_MES_PRES"))
                        {
                            rowTotalLinha["RENTABILIDADE_LIQ_PER"] = (rowTotalLinha["RENTABILIDADE_LIQ"].ToString().ToDouble() / rowTotalLinha["VENDA_MES_PRES"].ToString().ToDouble()) * 100;
                        }
                        else
                        {
                            rowTotalLinha["RENTABILIDADE_LIQ_PER"] = 0;
                        }
                        if (RowValueIsNotZero(rowTotalLinha, "VENDA_MA_PRES"))
                        {
                            rowTotalLinha["RENTABILIDADE_LIQ_MA_PER"] = (rowTotalLinha["RENTABILIDADE_LIQ_MA"].ToString().ToDouble() / rowTotalLinha["VENDA_MA_PRES"].ToString().ToDouble()) * 100;
                        }
                        else
                        {
                            rowTotalLinha["RENTABILIDADE_LIQ_MA_PER"] = 0;
                        }

                        // The H profit values are divided by VENDA_MES and the P values by
                        // VENDA_MES_PRES, each as a percentage. For example, LUCROBRUTOH 6000 over
                        // VENDA_MES 100000 gives PERLUCROBRUTOH 6.
                        if (RowValueIsZero(rowTotalLinha, "VENDA_MES"))
                        {
                            rowTotalLinha["PERLUCROPERH"] = 0;
                            rowTotalLinha["PERLUCROBRUTOH"] = 0;
                            rowTotalLinha["PERLUCROGERENCIALH"] = 0;
                        }
                        else
                        {
                            rowTotalLinha["PERLUCROPERH"] = (rowTotalLinha["LUCROPERH"].ToString().ToDouble() / rowTotalLinha["VENDA_MES"].ToString().ToDouble()) * 100;
                            rowTotalLinha["PERLUCROBRUTOH"] = (rowTotalLinha["LUCROBRUTOH"].ToString().ToDouble() / rowTotalLinha["VENDA_MES"].ToString().ToDouble()) * 100;
                            rowTotalLinha["PERLUCROGERENCIALH"] = (rowTotalLinha["LUCROGERENCIALH"].ToString().ToDouble() / rowTotalLinha["VENDA_MES"].ToString().ToDouble()) * 100;
                        }

                        if (RowValueIsZero(rowTotalLinha, "VENDA_MES_PRES"))
                        {
                            rowTotalLinha["PERLUCROPERP"] = 0;
                            rowTotalLinha["PERLUCROBRUTOP"] = 0;
                            rowTotalLinha["PERLUCROGERENCIALP"] = 0;
                        }
                        else
                        {
                            rowTotalLinha["PERLUCROPERP"] = (rowTotalLinha["LUCROPERP"].ToString().ToDouble() / rowTotalLinha["VENDA_MES_PRES"].ToString().ToDouble()) * 100;
                            rowTotalLinha["PERLUCROBRUTOP"] = (rowTotalLinha["LUCROBRUTOP"].ToString().ToDouble() / rowTotalLinha["VENDA_MES_PRES"].ToString().ToDouble()) * 100;
                            rowTotalLinha["PERLUCROGERENCIALP"] = (rowTotalLinha["LUCROGERENCIALP"].ToString().ToDouble() / rowTotalLinha["VENDA_MES_PRES"].ToString().ToDouble()) * 100;
                        }
                        // The MA profit percentages follow the same pairing: H values over
                        // VENDA_MA and P values over VENDA_MA_PRES, each set to 0 when its divisor
                        // reads as zero.
                        if (RowValueIsZero(rowTotalLinha, "VENDA_MA"))
                        {
                            rowTotalLinha["PERLUCROPERHMA"] = 0;
                            rowTotalLinha["PERLUCROBRUTOHMA"] = 0;
                            rowTotalLinha["PERLUCROGERENCIALHMA"] = 0;
                        }
                        else
                        {
                            rowTotalLinha["PERLUCROPERHMA"] = (rowTotalLinha["LUCROPERHMA"].ToString().ToDouble() / rowTotalLinha["VENDA_MA"].ToString().ToDouble()) * 100;
                            rowTotalLinha["PERLUCROBRUTOHMA"] = (rowTotalLinha["LUCROBRUTOHMA"].ToString().ToDouble() / rowTotalLinha["VENDA_MA"].ToString().ToDouble()) * 100;
                            rowTotalLinha["PERLUCROGERENCIALHMA"] = (rowTotalLinha["LUCROGERENCIALHMA"].ToString().ToDouble() / rowTotalLinha["VENDA_MA"].ToString().ToDouble()) * 100;
                        }

                        if (RowValueIsZero(rowTotalLinha, "VENDA_MA_PRES"))
                        {
                            rowTotalLinha["PERLUCROPERPMA"] = 0;
                            rowTotalLinha["PERLUCROBRUTOPMA"] = 0;
                            rowTotalLinha["PERLUCROGERENCIALPMA"] = 0;
                        }
                        else
                        {
                            rowTotalLinha["PERLUCROPERPMA"] = (rowTotalLinha["LUCROPERPMA"].ToString().ToDouble() / rowTotalLinha["VENDA_MA_PRES"].ToString().ToDouble()) * 100;
                            rowTotalLinha["PERLUCROBRUTOPMA"] = (rowTotalLinha["LUCROBRUTOPMA"].ToString().ToDouble() / rowTotalLinha["VENDA_MA_PRES"].ToString().ToDouble()) * 100;
                            rowTotalLinha["PERLUCROGERENCIALPMA"] = (rowTotalLinha["LUCROGERENCIALPMA"].ToString().ToDouble() / rowTotalLinha["VENDA_MA_PRES"].ToString().ToDouble()) * 100;
                        }
                    }
                }
            }

            // The returned table lists movement departments in the order they were first met, then
            // stock-only departments, then SUB-TOTAL, DEVOLUÇÕES and TOTAL. No sorting is done
            // here.
            return _DadosRelatorio.Tables[0];
        }

        /// <summary>
        /// The pattern accepts one or more comma-separated literals, each either a number with an
        /// optional minus sign and decimal part, or a single-quoted string in which a quote appears
        /// doubled. Whitespace is allowed around commas and at both ends. For example, 10, -3.5,
        /// 'O''B' matches, while 10 20 and an empty string do not.
        /// </summary>
        private static readonly Regex ListaLiteraisSql = new Regex(
            @"^\s*(?:-?\d+(?:\.\d+)?|'(?:[^']|'')*')(?:\s*,\s*(?:-?\d+(?:\.\d+)?|'(?:[^']|'')*'))*\s*\z",
            RegexOptions.Compiled);

        /// <summary>
        /// ValidaListaIn returns the list unchanged when it matches ListaLiteraisSql and otherwise
        /// throws ArgumentException naming nomeParametro. The SQL text is therefore built only from
        /// lists that passed the pattern.
        /// </summary>
        private static string ValidaListaIn(string lista, string nomeParametro)
        {
            if (!ListaLiteraisSql.IsMatch(lista))
                throw new ArgumentException("Lista de valores inválida.", nomeParametro);
            return lista;
        }

        private static bool RowValueIsZero(DataRow dataTable, string columnName)
        {
            var x = dataTable[columnName].ToString().ToDouble();
            return x.IsEqual(0);
        }

        /// <summary>
        /// RowValueIsNotZero returns the opposite of RowValueIsZero's test, applied to the same
        /// conversion of the cell.
        /// </summary>
        private static bool RowValueIsNotZero(DataRow dataTable, string columnName)
        {
            var x = dataTable[columnName].ToString().ToDouble();
            return x.IsEqual(0) == false;
        }
    }
}
