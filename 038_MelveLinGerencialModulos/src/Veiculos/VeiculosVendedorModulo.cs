/*
 * Builds two vehicle-sales reports per seller by assembling SQL text from the filter arguments,
 * running it through Conexao.GetInstance().GetData and reshaping the result rows into new
 * DataTables. ConsultaVeiculosVendedor runs a returns query and then a sales query. It merges both
 * into one table keyed by seller name, adds goals from FatObjetivoVendedor and finishes with
 * profit columns. ConsultaVeiculosVendedorAnalitico returns one output row per query row: it
 * unions one select per company/branch entry, optionally adds direct sales, flips the sign of rows
 * whose TIPO is 'E' and derives profit percentages. Both methods pass their department and family
 * lists through MontaListaIn, and neither keeps state between calls.
 */
using System;
using System.Data;
using System.Globalization;
using MelveLin.DTO;
using MelveLin.Infra;
using MelveLin.Modulos.Faturamento;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Extensions;
using MelveLin.Utils.Geral;
using MelveLin.Utils.Gerencial;

namespace MelveLin.Gerencial.Modulos.Veiculos
{
    public class VeiculosVendedorModulo
    {
        /// <summary>
        /// Returns the summary table, with one row per seller name holding sale totals, goal values
        /// and differences. Returns are read first and stored as negative amounts. The sales loop
        /// then adds each sale onto whatever the row already holds, so a seller's totals end up as
        /// sales minus returns. Only rows dated in the chosen period or base month feed the money
        /// columns. Rows from the month before only feed QUANTIDADEMA.
        /// </summary>
        public DataTable ConsultaVeiculosVendedor(DateTime dataInicio, DateTime dataFim, int empresa, int revenda, String empresaRevenda,
            String Cortesia, String TransVendaInterna, int ConsiderarRevenda, String Familia, string TransDevolucao,
            bool Usuario, bool VendaDireta, int NovoUsado, bool ImprimirSomentePeriodo, string DeptoVeiculo)
        {
            String BancoDados = Conexao.BancoDados();
            DateTime data_inicio = dataInicio;
            DateTime data_fim = dataFim;
            String emp_Revenda = empresaRevenda;
            // True only when empresaRevenda is exactly the empty string. In that case the
            // company/branch filters of both queries are skipped, and every company and branch in
            // the tables is read.
            Boolean TodasEmpresas = empresaRevenda == "";

            int Novo_Usado = NovoUsado;
            bool MostraSomentePeriodo = ImprimirSomentePeriodo;

            // Department and family arrive as comma-separated text and become SQL IN-list bodies:
            // numeric items stay bare and every other item is quoted. For example, 10, 20 stays
            // 10,20, while A, B becomes 'A','B'. An empty result skips the matching filter below.
            String Depto_Veiculo = MontaListaIn(DeptoVeiculo);

            String Cortesia1 = Cortesia;
            String TransVendaInterna1 = TransVendaInterna;
            int ConsiderarRevenda1 = ConsiderarRevenda;
            String Familia1 = MontaListaIn(Familia);
            string TransDevolucao1 = TransDevolucao;
            bool Usuario1 = Usuario;
            bool venDireta = VendaDireta;

            String clausuleVendedor = "";
            // Only the month number of dataFim is kept. When ImprimirSomentePeriodo is false, a
            // query row counts toward the main totals only if its month equals this value. The
            // year is not compared, and the two date windows used below cover different months, so
            // the month number alone separates them.
            int Mes_Base = dataFim.Month;

            // Returns query. Rows are grouped by original billing operation, company, branch and
            // movement date, so each result row is one returned operation on one day with its
            // vehicle count and money totals. The loop below uses the original operation number to
            // look up the seller. The date decides whether the row feeds the period totals or the
            // previous-month quantity.
            String SQL = " select FMC.FATOPERACAO_ORIGINAL," +
                         "         FMC.EMPRESA," +
                         "         FMC.REVENDA," +
                         "         FMC.DTA_ENTRADA_SAIDA DTA_VENDA," +
                         "         COUNT(FMV.VEICULO) QUANTIDADE, ";

            // CORTESIA is summed from the LCBC alias only when a Cortesia value is given. That
            // alias exists only because MontaSqlLucroBruto is appended to the FROM part under the
            // same condition further down, so both tests must change together. Otherwise a zero of
            // the same numeric type keeps the column list identical.
            if (Cortesia1 != "")
                SQL += "CAST(SUM(LCBC.VALOR) AS NUMERIC(13,2)) CORTESIA, ";
            else
                SQL += "CAST(0 AS NUMERIC(13,2)) CORTESIA, ";

            // The internal sale value is VINI1 minus VINI2, with each null taken as 0 through
            // COALESCE: 8000 and 3000 give 5000. The VINI1 and VINI2 aliases come from
            // MontaSqlVendaInterna, which is appended under the same test, so the select and the
            // join must stay paired.
            if (TransVendaInterna1 != "")
                SQL += "CAST(SUM(COALESCE(VINI1.VALOR,0)) AS NUMERIC(13, 2)) - CAST(SUM(COALESCE(VINI2.VALOR,0)) AS NUMERIC(13, 2)) VAL_VENDA_INTERNA,    ";
            else
                SQL += "CAST(0 AS NUMERIC(13,2)) VAL_VENDA_INTERNA, ";

            // Sale value is the vehicle line total minus its discount, summed. The three
            // present/historic columns wrap SQL fragments from FuncoesGeraisUtils built over the
            // PRO and VEI aliases, so those aliases must remain in the joins. PRO is reached
            // through FME, the operation named in FATOPERACAO_ORIGINAL. Without one, COALESCE
            // falls back to the current movement's company, branch and contact. Proposals with
            // SITUACAO '8' are left out.
            SQL +=
                "        SUM((FMV.VAL_TOTAL - FMV.VAL_DESCONTO)) VALOR_VENDA," +
                "         SUM(FMV.VAL_CUSTO) VALOR_CUSTO," +
                "         SUM(" + FuncoesGeraisUtils.MontaSQLValorPresenteVenda("PRO", "VEI") + ") VALOR_VENDA_PRES," +
                "         SUM(" + FuncoesGeraisUtils.MontaSQLValorCustoHistorico("PRO", "VEI") + ") VALOR_CUSTO_HIST," +
                "        SUM(" + FuncoesGeraisUtils.MontaSQLValorCustoPresente("PRO", "VEI") + ") VALOR_CUSTO_PRES" +
                " from FAT_MOVIMENTO_CAPA FMC" +
                "       inner join (select EMPRESA, REVENDA, NUMERO_NOTA_FISCAL, SERIE_NOTA_FISCAL, TIPO_TRANSACAO," +
                "                          CONTADOR, VEICULO, VAL_TOTAL, VAL_DESCONTO, VAL_CUSTO" +
                "                                        from FAT_MOVIMENTO_VEICULO) FMV" +
                "                                                             on (FMV.EMPRESA            = FMC.EMPRESA" +
                "                                                          and FMV.REVENDA            = FMC.REVENDA" +
                "                                                          and FMV.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL" +
                "                                               and FMV.SERIE_NOTA_FISCAL  = FMC.SERIE_NOTA_FISCAL" +
                "                                                and FMV.TIPO_TRANSACAO     = FMC.TIPO_TRANSACAO" +
                "                                                   and FMV.CONTADOR           = FMC.CONTADOR)" +
                "                                                inner join (select EMPRESA, VEICULO, CHASSI, MODELO, NOVO_USADO, VAL_PRESENTE_VENDA" +
                "                                                             from VEI_VEICULO) VEI" +
                "                                                                       on (VEI.EMPRESA = FMV.EMPRESA" +
                "                                                                     and VEI.VEICULO = FMV.VEICULO)" +
                "                                                            inner join (select EMPRESA, MODELO, FAMILIA" +
                "                                                                     from VEI_MODELO) MOD" +
                "                                                                        on (MOD.EMPRESA = VEI.EMPRESA" +
                "                                                                     and MOD.MODELO  = VEI.MODELO)" +
                "                                                             inner join (select TIPO_TRANSACAO, TIPO, SUBTIPO_TRANSACAO" +
                "                                                                      from FAT_TIPO_TRANSACAO) TT" +
                "                                                                 on (TT.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO)" +
                "                                               left outer join (select empresa, revenda, contato, fatoperacao" +
                "                                                       from fat_movimento_capa) FME" +
                "                                                                on (fme.empresa = fmc.empresa" +
                "                                                                     and fme.revenda = fmc.revenda" +
                "                                                                     and fme.fatoperacao = fmc.fatoperacao_original)" +
                "                                      left outer join (select EMPRESA, REVENDA, PROPOSTA, NEGOCIACAO_FINAL, CONTATO, SITUACAO," +
                "                                  DTA_CALCULO_CUSTEIO, VAL_PRESENTE_VENDA, EMPRESA_VEICULO, VEICULO" +
                "                            from VEI_PROPOSTA) PRO" +
                "                                                                      on (PRO.EMPRESA = coalesce(FME.EMPRESA, FMC.EMPRESA)" +
                "                                              and PRO.REVENDA = coalesce(FME.REVENDA, FMC.REVENDA)" +
                "                                              and PRO.CONTATO = coalesce(FME.CONTATO, FMC.CONTATO)" +
                "                                              and PRO.SITUACAO <> '8') ";

            // These joins add the LCBC and VINI tables that the conditional select columns above
            // read. They must follow the last fixed join and come before the WHERE text added
            // next.
            if (Cortesia1 != "")
                SQL += ConsultaGerencialUtils.MontaSqlLucroBruto("C", Cortesia1);

            if (TransVendaInterna1 != "")
                SQL += ConsultaGerencialUtils.MontaSqlVendaInterna("I", TransVendaInterna1, data_inicio, data_fim, BancoDados);

            // The WHERE clause starts with the status test, so every later filter can begin with
            // 'and'.
            SQL += " where FMC.STATUS = 'F' ";

            // GeralUtils.SQLEmpresaRevenda builds the company/branch filter from the same
            // empresaRevenda text. With ConsiderarRevenda non-zero, the filter applies to the
            // movement's origin company and branch columns. Otherwise it applies to the movement's
            // own company and branch.
            if (emp_Revenda != "" && !TodasEmpresas)
            {
                if (ConsiderarRevenda1 != 0)
                {
                    SQL += " " +
                          "   and ( " + GeralUtils.SQLEmpresaRevenda(emp_Revenda, "FMC.EMPRESA_ORIGEM", "FMC.REVENDA_ORIGEM", 2) + ")";
                }
                else
                {
                    SQL += " " +
                          " and ( " + GeralUtils.SQLEmpresaRevenda(emp_Revenda, "FMC.EMPRESA", "FMC.REVENDA", 2) + ")";
                }

            }

            // NovoUsado 0 keeps only VEI.NOVO_USADO 'N' and 1 keeps only 'U'. Any other number
            // adds no condition, so both kinds are read.
            if (Novo_Usado == 0)
            { //Somente Novo
                SQL += "   and VEI.NOVO_USADO = 'N'";
            }
            else if (Novo_Usado == 1)
            { //Somente Usado
                SQL += "   and VEI.NOVO_USADO = 'U'";
            }

            if (Familia1 != "")
                SQL += "   and MOD.FAMILIA IN (" + Familia1 + ")";

            // With no TransDevolucao text, every transaction type whose TIPO is 'E' and
            // SUBTIPO_TRANSACAO is 'D' is read. With text, ConsultaGerencialUtils.PreparaIn turns
            // it into an explicit list of transaction codes, which replaces the default test
            // rather than adding to it.
            if (TransDevolucao1.Length < 1)
            {
                SQL += "   and (TT.TIPO = 'E' " +
                       "        and TT.SUBTIPO_TRANSACAO = 'D') ";
            }
            else
            {
                SQL += "   and (TT.TIPO_TRANSACAO in (" + ConsultaGerencialUtils.PreparaIn(TransDevolucao1) + "))";
            }

            // The query reads two windows at once: the requested span and a matching span one
            // month earlier, whose rows later feed QUANTIDADEMA. When start and end fall in the
            // same month, both ends shift back one month, so a range from day 5 to day 20 also
            // reads day 5 to day 20 of the previous month. When they fall in different months, the
            // earlier window is the whole month before the start date.
            if (MostraSomentePeriodo)
            {
                if(data_inicio.Month == data_fim.Month && data_inicio.Year == data_fim.Year)
                {
                    SQL += "   and " +
                           "   ((FMC.DTA_ENTRADA_SAIDA between " + CNPUtils.DataPSql(data_inicio, BancoDados) + " and " + CNPUtils.DataPSql(data_fim, BancoDados) + ") " +
                           " or " +
                           " (FMC.DTA_ENTRADA_SAIDA between " + CNPUtils.DataPSql(data_inicio.SomaMes(-1), BancoDados) + " and " + CNPUtils.DataPSql(data_fim.SomaMes(-1), BancoDados) + "))";
                }
                else
                {
                    SQL += "   and " +
                           "   ((FMC.DTA_ENTRADA_SAIDA between " + CNPUtils.DataPSql(data_inicio, BancoDados) + " and " + CNPUtils.DataPSql(data_fim, BancoDados) + ") " +
                           " or " +
                           " (FMC.DTA_ENTRADA_SAIDA between " + CNPUtils.DataPSql(data_inicio.SomaMes(-1).PrimeiroDia(), BancoDados) + " and " + CNPUtils.DataPSql(data_inicio.SomaMes(-1).UltimoDia(), BancoDados) + "))";

                }
            }
            else
            {
                // Without ImprimirSomentePeriodo, dataInicio plays no part. The current window
                // runs from the first day of dataFim's month up to dataFim. The earlier window
                // runs from the first day of the previous month to dataFim minus one month. With
                // dataFim on day 20, both windows cover days 1 to 20 of their month.
                SQL += "   and " +
                       "   ((FMC.DTA_ENTRADA_SAIDA between " + CNPUtils.DataPSql(data_fim.PrimeiroDia(), BancoDados) + " and " + CNPUtils.DataPSql(data_fim, BancoDados) + ") " +
                       " or " +
                       " (FMC.DTA_ENTRADA_SAIDA between " + CNPUtils.DataPSql(data_fim.SomaMes(-1).PrimeiroDia(), BancoDados) + " and " + CNPUtils.DataPSql(data_fim.SomaMes(-1), BancoDados) + "))";
            }

            // MontaListaIn has already quoted the department list, so it is inserted as it stands.
            if(Depto_Veiculo != "")
                SQL += " and FMC.DEPARTAMENTO in ("+Depto_Veiculo+")";

            // The GROUP BY must list every non-aggregated column of the select above, so a plain
            // column added to the select needs adding here too.
            SQL += " group by FMC.FATOPERACAO_ORIGINAL, FMC.EMPRESA, FMC.REVENDA, FMC.DTA_ENTRADA_SAIDA ";

            // MOSTRA_VENDEDORES, read from the parameter row of the given empresa and revenda,
            // decides together with Usuario whether every active seller is listed even without
            // sales. Rows[0] is read directly, so a parameter row for that company and branch has
            // to exist. Any value other than 'S' turns the listing off.
            String SQL_VEICULO = "select MOSTRA_VENDEDORES from EIS_PARAMETRO where EMPRESA = " + empresa +
            "  and REVENDA = " + revenda;

            DataSet dsAuxVeiculo = Conexao.GetInstance().GetData(SQL_VEICULO);

            Boolean mostraVendedores = dsAuxVeiculo.Tables[0].Rows[0]["MOSTRA_VENDEDORES"].ToString() == "S";

            //Monta a tabela que irá dar todos os movimentos..
            DataTable veiculosVendidos = new DataTable("VEICULOS_VENDIDOS");
            // Each column is added by name only, so the table stores text. Every number written
            // into it is later read back through ToString and parsing, which is why the loops
            // below convert on both sides.
            veiculosVendidos.Columns.Add("VENDEDOR");
            veiculosVendidos.Columns.Add("NOME_VENDEDOR");
            veiculosVendidos.Columns.Add("VAL_VENDA");
            veiculosVendidos.Columns.Add("VAL_CUSTO");
            veiculosVendidos.Columns.Add("RENTABILIDADE");
            veiculosVendidos.Columns.Add("RENTABILIDADE_PER");
            veiculosVendidos.Columns.Add("QUANTIDADE");
            veiculosVendidos.Columns.Add("RENTABILIDADE_LIQ");
            veiculosVendidos.Columns.Add("RENTABILIDADE_LIQ_PER");
            veiculosVendidos.Columns.Add("VAL_VENDA_PRES");
            veiculosVendidos.Columns.Add("VAL_CUSTO_HIST");
            veiculosVendidos.Columns.Add("VAL_CUSTO_PRES");
            veiculosVendidos.Columns.Add("VAL_OBJETIVO");
            veiculosVendidos.Columns.Add("QTD_OBJETIVO");
            veiculosVendidos.Columns.Add("LUC_OBJETIVO");
            veiculosVendidos.Columns.Add("DIF_VAL");
            veiculosVendidos.Columns.Add("DIF_QTD");
            veiculosVendidos.Columns.Add("NOME_VENDEDOR_ORD");
            veiculosVendidos.Columns.Add("_ORDEMLINHA");
            veiculosVendidos.Columns.Add("CORTESIA");
            veiculosVendidos.Columns.Add("VENDA_INTERNA");
            veiculosVendidos.Columns.Add("QUANTIDADEMA");

            // NOME_VENDEDOR is the primary key, so rows are found and merged by seller name rather
            // than by code, and two sellers sharing a name add into one row. Adding a second row
            // with an existing name would throw, which is why every insert below is preceded by
            // Rows.Find.
            DataColumn[] pk = new DataColumn[1];
            pk[0] = veiculosVendidos.Columns["NOME_VENDEDOR"];
            veiculosVendidos.PrimaryKey = pk;

            // The seller pre-listing runs only when the parameter asks for it and the report is
            // not grouped by user. It reads active sellers (ATIVO not 'N') of the given company
            // and branch whose department has IDENTIFICACAO 'V'. Each gets a row with zero totals
            // and its goals, so sellers without movement still appear.
            if (mostraVendedores && !Usuario1)
            {
                String SQL_VENDEDORES = "SELECT VEN.VENDEDOR, VEN.NOME, DEP.IDENTIFICACAO " +
                      "  FROM FAT_VENDEDOR VEN" +
                      " INNER JOIN GER_DEPARTAMENTO DEP ON (VEN.EMPRESA = DEP.EMPRESA)" +
                      " AND (VEN.REVENDA = DEP.REVENDA) AND (VEN.DEPARTAMENTO = DEP.DEPARTAMENTO)" +
                      " WHERE VEN.EMPRESA = " + empresa +
                      "   AND VEN.REVENDA = " + revenda +
                      "   AND VEN.ATIVO <> 'N' " +
                      "   AND DEP.IDENTIFICACAO = 'V' ";
                DataSet dsVenRev = Conexao.GetInstance().GetData(SQL_VENDEDORES);

                foreach (DataRow row in dsVenRev.Tables[0].Rows)
                {
                    int ven = int.Parse(row["VENDEDOR"].ToString());
                    string nome = row["NOME"].ToString();

                    // The lookup uses the raw name, before the empty-name replacement below, so a
                    // name already present, such as a duplicate in the seller list, is skipped.
                    if (veiculosVendidos.Rows.Find(nome) == null)
                    {
                        // A seller with code 0 and an empty name is stored under the label
                        // 'VENDEDOR - DEVOLUÇÃO'. The two query loops use the same label, so all
                        // such rows meet in one line.
                        if (ven == 0 && nome == "")
                        {
                            nome = "VENDEDOR - DEVOLUÇÃO";
                        }
                        DataRow linhaVen = veiculosVendidos.NewRow();
                        linhaVen["_ORDEMLINHA"] = "";
                        linhaVen["VENDEDOR"] = ven;
                        linhaVen["NOME_VENDEDOR"] = nome;
                        linhaVen["VAL_VENDA"] = 0;
                        linhaVen["VAL_CUSTO"] = 0;
                        linhaVen["CORTESIA"] = 0;
                        linhaVen["QUANTIDADE"] = 0;
                        linhaVen["QUANTIDADEMA"] = 0;
                        linhaVen["VENDA_INTERNA"] = 0;
                        linhaVen["VAL_CUSTO_HIST"] = 0;
                        linhaVen["VAL_CUSTO_PRES"] = 0;
                        linhaVen["VAL_VENDA_PRES"] = 0;

                        Double VAL_Obj = 0, QTD_Obj = 0, LUC_Obj = 0;
                        // FatObjetivoVendedor supplies this seller's goals over the requested
                        // dates through out parameters. With no sales yet, the differences start
                        // as the negated goals: a value goal of 200000 gives DIF_VAL -200000.
                        new FatObjetivoVendedor().BuscaObjetivosVendedor(ven, data_inicio, data_fim, out VAL_Obj, out QTD_Obj, out LUC_Obj, empresa, revenda, emp_Revenda);
                        linhaVen["VAL_OBJETIVO"] = VAL_Obj;
                        linhaVen["QTD_OBJETIVO"] = QTD_Obj;
                        linhaVen["LUC_OBJETIVO"] = LUC_Obj;
                        linhaVen["DIF_VAL"] = VAL_Obj * (-1);
                        linhaVen["DIF_QTD"] = QTD_Obj * (-1);
                        veiculosVendidos.Rows.Add(linhaVen);
                    }
                }
            }

            //Prepara o SQL de devolução...
            DataTable qrAuxVeiculoDevolucao = Conexao.GetInstance().GetData(SQL).Tables[0];
            // Each row is one returned operation. Its amounts are subtracted from the seller who
            // made the original sale, found with a query per row, so the number of extra queries
            // grows with the number of returned operations.
            foreach (DataRow row in qrAuxVeiculoDevolucao.Rows)
            {

                DateTime dt_venda = DateTime.Parse(row["DTA_VENDA"].ToString());

                int mes_venda = dt_venda.Month;

                // FATOPERACAO_ORIGINAL points to the sale the return refers to, and that
                // operation, not the return itself, is used to find the seller.
                int fatOperacao = StringExtensionMethods.ToInt(row["FATOPERACAO_ORIGINAL"].ToString());
                int EMP = int.Parse(row["EMPRESA"].ToString());
                int REV = int.Parse(row["REVENDA"].ToString());

                // With Usuario set, the seller is the system user recorded on the original
                // movement. Otherwise it is the FAT_NOTAS_VENDEDOR row matching the movement's
                // invoice keys, joined to the seller register. With VendaDireta set, the name gets
                // the 'V.NORMAL   - ' prefix, matching the names the later sales query builds
                // under the same flag.
                if (Usuario1)
                {
                    SQL = " select USU.USUARIO VENDEDOR, ";
                    if (venDireta)
                    {
                        SQL += " CAST('V.NORMAL   - ' || USU.NOME AS VARCHAR(63)) NOME ";
                    }
                    else
                    {
                        SQL += " CAST(USU.NOME AS VARCHAR(63)) NOME ";
                    }

                    SQL += " from   FAT_MOVIMENTO_CAPA FMO,"	+
                         "         GER_USUARIO USU" +
                         "  where  FMO.USUARIO = USU.USUARIO" +
                         "  and    FMO.FATOPERACAO = " + fatOperacao;

                }
                else
                {
                    SQL = " select FNV.VENDEDOR, ";
                    if (venDireta)
                    {
                        SQL += " CAST('V.NORMAL   - ' || VEN.NOME AS VARCHAR(63)) NOME ";
                    }
                    else
                    {
                        SQL += " CAST(VEN.NOME AS VARCHAR(63)) NOME ";
                    }

                    SQL += " from   FAT_MOVIMENTO_CAPA FMO," +
                         "         FAT_VENDEDOR VEN," +
                         "         FAT_NOTAS_VENDEDOR FNV" +
                         "  where  FMO.EMPRESA = FNV.EMPRESA" +
                         "  and    FMO.REVENDA = FNV.REVENDA" +
                         "  and    FMO.NUMERO_NOTA_FISCAL = FNV.NUMERO_NOTA_FISCAL" +
                         "  and    FMO.SERIE_NOTA_FISCAL = FNV.SERIE_NOTA_FISCAL" +
                         "  and    FMO.TIPO_TRANSACAO = FNV.TIPO_TRANSACAO" +
                         "  and    FMO.CONTADOR = FNV.CONTADOR " + clausuleVendedor +
                         "  and    FNV.EMPRESA = VEN.EMPRESA" +
                         "  and    FNV.REVENDA = VEN.REVENDA" +
                         "  and    FNV.VENDEDOR = VEN.VENDEDOR" +
                         "  and    FMO.FATOPERACAO = " + fatOperacao;
                }

                // When a company/branch list was given, the lookup is narrowed to the company and
                // branch of the current return row. The origin columns are used when
                // ConsiderarRevenda is non-zero.
                if (emp_Revenda != "")
                {
                    if (ConsiderarRevenda1 != 0)
                    {
                        SQL += "   and FMO.EMPRESA_ORIGEM = " + EMP + "" +
                            "   and FMO.REVENDA_ORIGEM = " + REV + "";
                    }
                    else
                    {
                        SQL += " and FMO.EMPRESA = " + EMP + " and FMO.REVENDA = " + REV + "";
                    }
                }

                // Only the first result row is used. The query must return at least one row,
                // because Rows[0] is read without a check. When several sellers are linked to the
                // operation, whichever row the database returns first decides.
                DataTable qrManuVeiculo = Conexao.GetInstance().GetData(SQL).Tables[0];
                int vendedorDev = int.Parse(qrManuVeiculo.Rows[0]["VENDEDOR"].ToString());
                String nomeVendedorDev = qrManuVeiculo.Rows[0]["NOME"].ToString();

                // In period mode, a row feeds the main totals when its date lies inside
                // dataInicio..dataFim. Otherwise it must share the base month. Any other row comes
                // from the earlier window and only affects QUANTIDADEMA. For a month-to-date
                // report ending on day 20, a return from that month counts here, while one from
                // the previous month goes to the else branch.
                if (((MostraSomentePeriodo) &&
                (dt_venda >= data_inicio) && (dt_venda <= data_fim)) ||
                ((!MostraSomentePeriodo) && (mes_venda == Mes_Base)))
                {
                    double VALOR_VENDAS = double.Parse(row["VALOR_VENDA"].ToString());
                    double VALOR_CUSTO = double.Parse(row["VALOR_CUSTO"].ToString());
                    double VAL_CORTESIA = double.Parse(row["CORTESIA"].ToString());
                    double VAL_VENDA_INTERNA = double.Parse(row["VAL_VENDA_INTERNA"].ToString());
                    int QUANTIDADE = int.Parse(row["QUANTIDADE"].ToString());

                    double VALOR_CUSTO_HIST = double.Parse(row["VALOR_CUSTO_HIST"].ToString());
                    double VALOR_CUSTO_PRES = double.Parse(row["VALOR_CUSTO_PRES"].ToString());
                    double VALOR_VENDA_PRES = 0;
                    // Present sale value falls back to the plain sale value when the query gives
                    // zero or less, so a row with present value 0 and sale value 50000 counts as
                    // 50000.
                    if (double.Parse(row["VALOR_VENDA_PRES"].ToString()) > 0)
                    {
                        VALOR_VENDA_PRES = double.Parse(row["VALOR_VENDA_PRES"].ToString());
                    }
                    else
                    {
                        VALOR_VENDA_PRES = double.Parse(row["VALOR_VENDA"].ToString());
                    }

                    if (vendedorDev == 0 && nomeVendedorDev == "")
                    {
                        nomeVendedorDev = "VENDEDOR - DEVOLUÇÃO";
                    }

                    // An existing seller row gets each return amount added with its sign flipped.
                    // For example, VAL_VENDA 120000 with a returned 50000 leaves 70000, QUANTIDADE
                    // 3 minus 1 leaves 2, and DIF_VAL falls by the same 50000.
                    DataRow vendas = veiculosVendidos.Rows.Find(nomeVendedorDev);
                    if (vendas != null)
                    {

                        vendas["CORTESIA"] = float.Parse(vendas["CORTESIA"].ToString()) + (VAL_CORTESIA * (-1));                         
                        vendas["VENDA_INTERNA"] = float.Parse(vendas["VENDA_INTERNA"].ToString()) + (VAL_VENDA_INTERNA * (-1));
                        vendas["VAL_VENDA"] = float.Parse(vendas["VAL_VENDA"].ToString()) + (VALOR_VENDAS * (-1));
                        vendas["VAL_CUSTO"] = float.Parse(vendas["VAL_CUSTO"].ToString()) + (VALOR_CUSTO * (-1));
                        vendas["QUANTIDADE"] = int.Parse(vendas["QUANTIDADE"].ToString()) + (QUANTIDADE * (-1));

                        vendas["VAL_CUSTO_HIST"] = float.Parse(vendas["VAL_CUSTO_HIST"].ToString()) + (VALOR_CUSTO_HIST * (-1));
                        vendas["VAL_CUSTO_PRES"] = float.Parse(vendas["VAL_CUSTO_PRES"].ToString()) + (VALOR_CUSTO_PRES * (-1));
                        vendas["VAL_VENDA_PRES"] = float.Parse(vendas["VAL_VENDA_PRES"].ToString()) + (VALOR_VENDA_PRES * (-1));

                        vendas["DIF_VAL"] = float.Parse(vendas["DIF_VAL"].ToString()) + (VALOR_VENDAS * (-1));
                        vendas["DIF_QTD"] = float.Parse(vendas["DIF_QTD"].ToString()) + (QUANTIDADE * (-1));

                    }
                    else
                    {

                        // A seller first seen through a return gets a new row holding only
                        // negative amounts, plus goals looked up at this point.
                        vendas = veiculosVendidos.NewRow();
                        vendas["_ORDEMLINHA"] = "";
                        vendas["VENDEDOR"] = vendedorDev;
                        vendas["NOME_VENDEDOR"] = nomeVendedorDev;

                        vendas["CORTESIA"] = VAL_CORTESIA * (-1);                        
                        vendas["VENDA_INTERNA"] = VAL_VENDA_INTERNA * (-1);
                        vendas["VAL_VENDA"] = VALOR_VENDAS * (-1);
                        vendas["VAL_CUSTO"] = VALOR_CUSTO * (-1);
                        vendas["QUANTIDADE"] = QUANTIDADE * (-1);

                        vendas["VAL_CUSTO_HIST"] = VALOR_CUSTO_HIST * (-1);
                        vendas["VAL_CUSTO_PRES"] = VALOR_CUSTO_PRES * (-1);
                        vendas["VAL_VENDA_PRES"] = VALOR_VENDA_PRES * (-1);

                        double VAL_Obj = 0, QTD_Obj = 0, LUC_Obj = 0;
                        new FatObjetivoVendedor().BuscaObjetivosVendedor(vendedorDev, data_inicio, data_fim, out VAL_Obj, out QTD_Obj, out LUC_Obj, empresa, revenda, emp_Revenda);
                        vendas["VAL_OBJETIVO"] = VAL_Obj;
                        vendas["QTD_OBJETIVO"] = QTD_Obj;
                        vendas["LUC_OBJETIVO"] = LUC_Obj;

                        // The difference is the negative return minus the goal. A 50000 return
                        // against a 200000 goal gives DIF_VAL -250000, and a returned quantity of
                        // 1 against a goal of 4 gives DIF_QTD -5.
                        vendas["DIF_VAL"] = (VALOR_VENDAS * (-1)) - VAL_Obj;
                        vendas["DIF_QTD"] = (QUANTIDADE * (-1)) - QTD_Obj;
                        vendas["QUANTIDADEMA"] = 0;
                        veiculosVendidos.Rows.Add(vendas);
                    }

                }
                else
                {
                    // Returns from the earlier window only lower the previous-month quantity and
                    // leave the money columns untouched.
                    int QUANTIDADE = int.Parse(row["QUANTIDADE"].ToString());

                    if (vendedorDev == 0 && nomeVendedorDev == "")
                    {
                        nomeVendedorDev = "VENDEDOR - DEVOLUÇÃO";
                    }

                    DataRow vendas = veiculosVendidos.Rows.Find(nomeVendedorDev);
                    if (vendas != null)
                    {
                        vendas["QUANTIDADEMA"] = int.Parse(vendas["QUANTIDADEMA"].ToString()) + (QUANTIDADE * (-1));
                    }
                    else
                    {
                        // A row created here starts every money column and QUANTIDADE at zero, so
                        // the sales loop adds onto numbers. The differences start as negated
                        // goals, as in the pre-listing.
                        vendas = veiculosVendidos.NewRow();
                        vendas["_ORDEMLINHA"] = "";
                        vendas["VENDEDOR"] = vendedorDev;
                        vendas["NOME_VENDEDOR"] = nomeVendedorDev;

                        double VAL_Obj = 0, QTD_Obj = 0, LUC_Obj = 0;
                        new FatObjetivoVendedor().BuscaObjetivosVendedor(vendedorDev, data_inicio, data_fim, out VAL_Obj, out QTD_Obj, out LUC_Obj, empresa, revenda, emp_Revenda);
                        vendas["VAL_OBJETIVO"] = VAL_Obj;
                        vendas["QTD_OBJETIVO"] = QTD_Obj;
                        vendas["LUC_OBJETIVO"] = LUC_Obj;

                        vendas["QUANTIDADEMA"] = QUANTIDADE * (-1);
                        vendas["CORTESIA"] = 0;
                        vendas["VENDA_INTERNA"] = 0;
                        vendas["VAL_VENDA"] = 0;
                        vendas["VAL_CUSTO"] = 0;
                        vendas["QUANTIDADE"] = 0;
                        vendas["VAL_CUSTO_HIST"] = 0;
                        vendas["VAL_CUSTO_PRES"] = 0;
                        vendas["VAL_VENDA_PRES"] = 0;
                        vendas["DIF_VAL"] = VAL_Obj * (-1);
                        vendas["DIF_QTD"] = QTD_Obj * (-1);
                        veiculosVendidos.Rows.Add(vendas);
                    }
                }

            }

            //PREENCHE A TABELA COM OS SQLS
            if (Usuario1)
            {
                // Sales query, rebuilt into the same SQL variable. It yields one row per seller,
                // name, original operation and date, with the same money columns as the returns
                // query. The seller comes from the join added below rather than from a lookup per
                // row.
                SQL = " select USU.USUARIO VENDEDOR, ";
                if (venDireta)
                {
                    SQL += "CAST('V.NORMAL   - ' || USU.NOME AS VARCHAR(63)) NOME,";
                }
                else
                {
                    SQL += " CAST(USU.NOME AS VARCHAR(63)) NOME, ";
                }

            }
            else
            {
                SQL = " select FNV.VENDEDOR, ";
                if (venDireta)
                {
                    SQL += "CAST('V.NORMAL   - ' || VEN.NOME AS VARCHAR(63)) NOME,";
                }
                else
                {
                    SQL += " CAST(VEN.NOME AS VARCHAR(63)) NOME, ";
                }
            }

            // The column order here must match the direct-sale select appended after UNION, which
            // gives the same twelve columns in the same positions, because UNION pairs columns by
            // position, not by name.
            SQL += "       FMC.FATOPERACAO_ORIGINAL,        FMC.DTA_ENTRADA_SAIDA DTA_VENDA,        count(FMV.VEICULO) QUANTIDADE, ";

            if (Cortesia1 != "")
                SQL += "CAST(SUM(LCBC.VALOR) AS NUMERIC(13,2)) CORTESIA, ";
            else
                SQL += "CAST(0 AS NUMERIC(13,2)) CORTESIA, ";

            if (TransVendaInterna1 != "")
                SQL += "CAST(SUM(COALESCE(VINI1.VALOR,0)) AS NUMERIC(13, 2)) - CAST(SUM(COALESCE(VINI2.VALOR,0)) AS NUMERIC(13, 2)) VAL_VENDA_INTERNA,    ";
            else
                SQL += "CAST(0 AS NUMERIC(13,2)) VAL_VENDA_INTERNA, ";

            SQL += "       (sum(FMV.VAL_TOTAL) - sum(FMV.VAL_DESCONTO)) VALOR_VENDA," +
                    "        sum(FMV.VAL_CUSTO) VALOR_CUSTO," +
                    "        sum(" + FuncoesGeraisUtils.MontaSQLValorPresenteVenda("PRO", "VEI") + ") VALOR_VENDA_PRES," +
                    "        SUM(" + FuncoesGeraisUtils.MontaSQLValorCustoHistorico("PRO", "VEI") + ") VALOR_CUSTO_HIST," +
                    "       SUM(" + FuncoesGeraisUtils.MontaSQLValorCustoPresente("PRO", "VEI") + ") VALOR_CUSTO_PRES";


            // Here the model table is aliased VMO rather than MOD, and the family filter below
            // uses VMO. The join text is written out separately in each query, so a change to the
            // joins must be made in both places.
            SQL += " from FAT_MOVIMENTO_CAPA FMC" +
                    "       inner join (select EMPRESA, REVENDA, NUMERO_NOTA_FISCAL, SERIE_NOTA_FISCAL, TIPO_TRANSACAO," +
                    "                          CONTADOR, VEICULO, VAL_TOTAL, VAL_DESCONTO, VAL_CUSTO" +
                    "                                        from FAT_MOVIMENTO_VEICULO) FMV" +
                    "                                                             on (FMV.EMPRESA            = FMC.EMPRESA" +
                    "                                                          and FMV.REVENDA            = FMC.REVENDA" +
                    "                                                          and FMV.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL" +
                    "                                               and FMV.SERIE_NOTA_FISCAL  = FMC.SERIE_NOTA_FISCAL" +
                    "                                                and FMV.TIPO_TRANSACAO     = FMC.TIPO_TRANSACAO" +
                    "                                                   and FMV.CONTADOR           = FMC.CONTADOR)" +
                    "                                                inner join (select EMPRESA, VEICULO, CHASSI, MODELO, NOVO_USADO, VAL_PRESENTE_VENDA" +
                    "                                                             from VEI_VEICULO) VEI" +
                    "                                                                       on (VEI.EMPRESA = FMV.EMPRESA" +
                    "                                                                     and VEI.VEICULO = FMV.VEICULO)" +
                    "                                                            inner join (select EMPRESA, MODELO, FAMILIA" +
                    "                                                                     from VEI_MODELO) VMO" +
                    "                                                                        on (VMO.EMPRESA = VEI.EMPRESA" +
                    "                                                                     and VMO.MODELO  = VEI.MODELO)" +
                    "                                                             inner join (select TIPO_TRANSACAO, TIPO, SUBTIPO_TRANSACAO" +
                    "                                                                      from FAT_TIPO_TRANSACAO) TT" +
                    "                                                                 on (TT.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO)" +
                    "                                               left outer join (select empresa, revenda, contato, fatoperacao" +
                    "                                                       from fat_movimento_capa) FME" +
                    "                                                                on (fme.empresa = fmc.empresa" +
                    "                                                                     and fme.revenda = fmc.revenda" +
                    "                                                                     and fme.fatoperacao = fmc.fatoperacao_original)" +
                    "                                      left outer join (select EMPRESA, REVENDA, PROPOSTA, NEGOCIACAO_FINAL, CONTATO, SITUACAO," +
                    "                                  DTA_CALCULO_CUSTEIO, VAL_PRESENTE_VENDA, EMPRESA_VEICULO, VEICULO" +
                    "                            from VEI_PROPOSTA) PRO" +
                    "                                                                      on (PRO.EMPRESA = coalesce(FME.EMPRESA, FMC.EMPRESA)" +
                    "                                              and PRO.REVENDA = coalesce(FME.REVENDA, FMC.REVENDA)" +
                    "                                              and PRO.CONTATO = coalesce(FME.CONTATO, FMC.CONTATO)" +
                    "                                              and PRO.SITUACAO <> '8') ";

            if (Cortesia1 != "")
                SQL += ConsultaGerencialUtils.MontaSqlLucroBruto("C", Cortesia1);

            if (TransVendaInterna1 != "")
                SQL += ConsultaGerencialUtils.MontaSqlVendaInterna("I", TransVendaInterna1, data_inicio, data_fim, BancoDados);


            // The seller join is inner. Sale movements without a matching user, or without an
            // invoice-seller row and seller, are therefore not read by this query.
            if (Usuario1)
            {
                SQL += " inner join GER_USUARIO USU" +
                        "    on (FMC.USUARIO = USU.USUARIO) ";
            }
            else
            {
                SQL += " inner join FAT_NOTAS_VENDEDOR FNV" +
                        "    on (FMC.EMPRESA = FNV.EMPRESA" +
                        "    and FMC.REVENDA = FNV.REVENDA" +
                        "    and FMC.NUMERO_NOTA_FISCAL = FNV.NUMERO_NOTA_FISCAL" +
                        "    and FMC.SERIE_NOTA_FISCAL = FNV.SERIE_NOTA_FISCAL" +
                        "    and FMC.TIPO_TRANSACAO = FNV.TIPO_TRANSACAO" +
                        "    and FMC.CONTADOR = FNV.CONTADOR)" +
                        "  inner join FAT_VENDEDOR VEN" +
                        "    on (FNV.EMPRESA = VEN.EMPRESA" +
                        "    and FNV.REVENDA = VEN.REVENDA" +
                        "    and FNV.VENDEDOR = VEN.VENDEDOR) ";

            }

            // Sales are the transaction types with TIPO 'S' and SUBTIPO_TRANSACAO 'N'. No
            // parameter replaces this test the way TransDevolucao does for returns.
            SQL += " where FMC.STATUS = 'F'" +
                   "   and TT.TIPO = 'S'" +
                   "   and TT.SUBTIPO_TRANSACAO = 'N' ";

            if (!Usuario1)
                SQL += clausuleVendedor;

            if (emp_Revenda != "" && !TodasEmpresas)
            {
                if (ConsiderarRevenda1 != 0)
                {
                    SQL += "   and ( " + GeralUtils.SQLEmpresaRevenda(emp_Revenda, "FMC.EMPRESA_ORIGEM", "FMC.REVENDA_ORIGEM", 2) + ")";
                }
                else
{
                    SQL += " and ( " + GeralUtils.SQLEmpresaRevenda(emp_Revenda, "FMC.EMPRESA", "FMC.REVENDA", 2) + " )";
                }

            }

            // The same two-window scheme as the returns query. In the different-month case, the
            // earlier window here runs from the first day of the month before dataInicio to the
            // first day of the month before dataFim.
            if (MostraSomentePeriodo)
            {
                if (data_inicio.Month == data_fim.Month && data_inicio.Year == data_fim.Year)
                {
                    SQL += "   and " +
                           "   ((FMC.DTA_ENTRADA_SAIDA between " + CNPUtils.DataPSql(data_inicio, BancoDados) + " and " + CNPUtils.DataPSql(data_fim, BancoDados) + ") " +
                           " or " +
                           " (FMC.DTA_ENTRADA_SAIDA between " + CNPUtils.DataPSql(data_inicio.SomaMes(-1), BancoDados) + " and " + CNPUtils.DataPSql(data_fim.SomaMes(-1), BancoDados) + "))";
                }
                else
                {
                    SQL += "   and " +
                           "   ((FMC.DTA_ENTRADA_SAIDA between " + CNPUtils.DataPSql(data_inicio, BancoDados) + " and " + CNPUtils.DataPSql(data_fim, BancoDados) + ") " +
                           " or " +
                           " (FMC.DTA_ENTRADA_SAIDA between " + CNPUtils.DataPSql(data_inicio.SomaMes(-1).PrimeiroDia(), BancoDados) + " and " + CNPUtils.DataPSql(data_fim.SomaMes(-1).PrimeiroDia(), BancoDados) + "))";
                }
            }
            else
            {
                SQL += "   and " +
                       "   ((FMC.DTA_ENTRADA_SAIDA between " + CNPUtils.DataPSql(data_fim.PrimeiroDia(), BancoDados) + " and " + CNPUtils.DataPSql(data_fim, BancoDados) + ") " +
                       " or " +
                       " (FMC.DTA_ENTRADA_SAIDA between " + CNPUtils.DataPSql(data_fim.SomaMes(-1).PrimeiroDia(), BancoDados) + " and " + CNPUtils.DataPSql(data_fim.SomaMes(-1), BancoDados) + "))";
            }

            if (Depto_Veiculo != "")
                SQL += " and FMC.DEPARTAMENTO in (" + Depto_Veiculo + ")";

            if (Novo_Usado == 0)
            { //Somente Novo
                SQL += "   and VEI.NOVO_USADO = 'N'";
            }
            else if (Novo_Usado == 1)
            { //Somente Usado
                SQL += "   and VEI.NOVO_USADO = 'U'";
            }

            if (Familia1 != "")
                SQL += "   and VMO.FAMILIA IN (" + Familia1 + ")";

            // The group keys match the seller columns chosen above, so each seller name appears
            // once per operation and date.
            if (Usuario1)
            {
                SQL += " group by USU.USUARIO, USU.NOME,  FMC.FATOPERACAO_ORIGINAL, FMC.DTA_ENTRADA_SAIDA ";
            }
            else
            {
                SQL += " group by FNV.VENDEDOR, VEN.NOME,  FMC.FATOPERACAO_ORIGINAL, FMC.DTA_ENTRADA_SAIDA ";
            }

            // When requested, direct sales are read straight from the vehicle register and
            // appended with UNION, which also removes exact duplicate rows from the combined
            // result. They carry FATOPERACAO_ORIGINAL 0 and zero courtesy and internal-sale
            // values. VAL_PRESENTE_VENDA is their sale value and VAL_COMPRA every cost column.
            if (venDireta)
            {
                SQL += " union ";
                if (Usuario1)
                {
                    // TIPO_VENDA chooses the name prefix: 'F' gives 'V.FROTISTA - ' and any other
                    // value gives 'V.DIRETA   - '. These totals therefore land in rows separate
                    // from the same seller's normal sales, which carry 'V.NORMAL   - '. The seller
                    // is reached through the direct-sale seller fields on the vehicle and then its
                    // user.
                    SQL += " select USU.USUARIO VENDEDOR," +
                            "        CAST(CASE VEI.TIPO_VENDA" +
                            "              WHEN 'F' THEN 'V.FROTISTA - ' || USU.NOME" +
                            "              ELSE 'V.DIRETA   - ' || USU.NOME" +
                            "         END AS VARCHAR(63)) NOME," +
                            "  CAST(0 AS INTEGER) FATOPERACAO_ORIGINAL," +
                            "         VEI.DTA_VENDA DTA_VENDA," +
                            "         count(VEI.VEICULO) QUANTIDADE," +
                            "         CAST(SUM(0) AS NUMERIC(13,2)) CORTESIA," +
                            "         CAST(SUM(0) AS NUMERIC(13,2)) VAL_VENDA_INTERNA," +
                            "         sum(VEI.VAL_PRESENTE_VENDA) VALOR_VENDA," +
                            "         sum(VEI.VAL_COMPRA) VALOR_CUSTO," +
                            "         sum(VEI.VAL_PRESENTE_VENDA) VALOR_VENDA_PRES," +
                            "         sum(VEI.VAL_COMPRA) VALOR_CUSTO_HIST," +
                            "         sum(VEI.VAL_COMPRA) VALOR_CUSTO_PRES" +
                            "   from VEI_VEICULO VEI," +
                            "       VEI_MODELO VMO," +
                            "         GER_USUARIO USU," +
                            "        FAT_VENDEDOR VEN" +
                            "  where VEI.EMPRESA_VENDEDOR_VD = VEN.EMPRESA" +
                            "  and   VEI.REVENDA_VENDEDOR_VD = VEN.REVENDA" +
                            "  and   VEI.VENDEDOR_VD = VEN.VENDEDOR" +
                            "  and   VEI.EMPRESA = VMO.EMPRESA" +
                            "  and   VEI.MODELO  = VMO.MODELO " +
                            "  and   VEN.USUARIO = USU.USUARIO ";
                }
                else
                {
                    SQL += " select VEI.VENDEDOR_VD VENDEDOR," +
                            "        CAST(CASE VEI.TIPO_VENDA" +
                            "              WHEN 'F' THEN 'V.FROTISTA - ' || VEN.NOME" +
                            "              ELSE 'V.DIRETA   - ' || VEN.NOME" +
                            "         END AS VARCHAR(63)) NOME," +
                            "  CAST(0 AS INTEGER) FATOPERACAO_ORIGINAL," +
                            "         VEI.DTA_VENDA DTA_VENDA," +
                            "         count(VEI.VEICULO) QUANTIDADE," +
                            "         CAST(SUM(0) AS NUMERIC(13,2)) CORTESIA," +
                            "         CAST(SUM(0) AS NUMERIC(13,2)) VAL_VENDA_INTERNA," +
                            "         sum(VEI.VAL_PRESENTE_VENDA) VALOR_VENDA," +
                            "         sum(VEI.VAL_COMPRA) VALOR_CUSTO," +
                            "         sum(VEI.VAL_PRESENTE_VENDA) VALOR_VENDA_PRES," +
                            "         sum(VEI.VAL_COMPRA) VALOR_CUSTO_HIST," +
                            "         sum(VEI.VAL_COMPRA) VALOR_CUSTO_PRES" +
                            "   from VEI_VEICULO VEI," +
                            "       VEI_MODELO VMO," +
                            "         FAT_VENDEDOR VEN" +
                            "  where VEI.EMPRESA_VENDEDOR_VD = VEN.EMPRESA" +
                            "  and   VEI.REVENDA_VENDEDOR_VD = VEN.REVENDA" +
                            "  and   VEI.VENDEDOR_VD = VEN.VENDEDOR" +
                            "  and   VEI.EMPRESA = VMO.EMPRESA" +
                            "  and   VEI.MODELO  = VMO.MODELO  ";
                }

                // Only vehicles with a credit notification date and TIPO_VENDA 'D' or 'F' count as
                // direct sales.
                SQL += " and   VEI.DTA_NOTIFICACAO_CREDITO IS NOT NULL" +
                        "  and   VEI.TIPO_VENDA IN ('D', 'F')";

                // The same window logic, applied to VEI.DTA_VENDA. In the different-month case,
                // the earlier window ends on the last day of the month before dataFim.
                if (MostraSomentePeriodo)
                {
                    if (data_inicio.Month == data_fim.Month && data_inicio.Year == data_fim.Year)
                    {
                        SQL += "   and " +
                               "   ((VEI.DTA_VENDA between " + CNPUtils.DataPSql(data_inicio, BancoDados) + " and " + CNPUtils.DataPSql(data_fim, BancoDados) + ") " +
                               " or " +
                               " (VEI.DTA_VENDA between " + CNPUtils.DataPSql(data_inicio.SomaMes(-1), BancoDados) + " and " + CNPUtils.DataPSql(data_fim.SomaMes(-1), BancoDados) + "))";
                    }
                    else
                    {
                        SQL += "   and " +
                               "   ((VEI.DTA_VENDA between " + CNPUtils.DataPSql(data_inicio, BancoDados) + " and " + CNPUtils.DataPSql(data_fim, BancoDados) + ") " +
                               " or " +
                               " (VEI.DTA_VENDA between " + CNPUtils.DataPSql(data_inicio.SomaMes(-1).PrimeiroDia(), BancoDados) + " and " + CNPUtils.DataPSql(data_fim.AddMonths(-1).UltimoDia(), BancoDados) + "))";
                    }
                }
                else
                {
                    SQL += "   and " +
                           "   ((VEI.DTA_VENDA between " + CNPUtils.DataPSql(data_fim.PrimeiroDia(), BancoDados) + " and " + CNPUtils.DataPSql(data_fim, BancoDados) + ") " +
                           " or " +
                           " (VEI.DTA_VENDA between " + CNPUtils.DataPSql(data_fim.SomaMes(-1).PrimeiroDia(), BancoDados) + " and " + CNPUtils.DataPSql(data_fim.SomaMes(-1), BancoDados) + "))";
                }

                // With ConsiderarRevenda non-zero, the filter goes through the seller's user,
                // which the subquery returns only when it has a GER_USUARIO_REVENDA row marked
                // PADRAO 'S' in one of the selected companies and branches. Otherwise the
                // vehicle's company and origin branch are tested.
                if (emp_Revenda != "" && !TodasEmpresas)
                {
                    if (ConsiderarRevenda1 != 0)
                    {
                        SQL += "   and VEN.USUARIO = (select min(USUARIO)" +
                                "                       from   GER_USUARIO_REVENDA GUR" +
                                "                       where  GUR.PADRAO = 'S'" +
                                "                      and ( " + GeralUtils.SQLEmpresaRevenda(emp_Revenda, "GUR.EMPRESA", "GUR.REVENDA", 2) + ")" +
                                "                      and    GUR.USUARIO = VEN.USUARIO )";
                    }
                    else
                    {
                        SQL += " and ( " + GeralUtils.SQLEmpresaRevenda(emp_Revenda, "VEI.EMPRESA", "VEI.REVENDA_ORIGEM", 2) + " )";
                    }

                }

                if (Novo_Usado == 0)
                { //Somente Novo
                    SQL += "   and VEI.NOVO_USADO = 'N'";
                }
                else if (Novo_Usado == 1)
                { //Somente Usado
                    SQL += "   and VEI.NOVO_USADO = 'U'";
                }

                if(Familia1 != "")
                    SQL += "   and VMO.FAMILIA IN ("+ Familia1 +")";

                // The GROUP BY repeats the full CASE expression, so the grouping follows the
                // computed name.
                if (Usuario1)
                {
                    SQL += " group by USU.USUARIO," +
                    "     cast(case VEI.TIPO_VENDA" +
                    "                when 'F' then 'V.FROTISTA - ' || USU.NOME" +
                    "                else 'V.DIRETA   - ' || USU.NOME" +
                    "           end as varchar(63))," +
                    "           VEI.DTA_VENDA ";
                }
                else
                {
                    SQL += " group by VEI.VENDEDOR_VD," +
                    "          cast(case VEI.TIPO_VENDA" +
                    "                when 'F' then 'V.FROTISTA - ' || VEN.NOME" +
                    "                else 'V.DIRETA   - ' || VEN.NOME" +
                    "           end as varchar(63))," +
                    "           VEI.DTA_VENDA ";
                }

            }

            // The sales rows reuse the same DataTable variable, since the returns table is no
            // longer read.
            qrAuxVeiculoDevolucao = Conexao.GetInstance().GetData(SQL).Tables[0];

            foreach (DataRow row in qrAuxVeiculoDevolucao.Rows)
            {

                // Seller code and name come straight from each row, and the name alone selects the
                // result row.
                int vendedor = int.Parse(row["VENDEDOR"].ToString());
                String nomeVendedor = row["NOME"].ToString();

                DateTime dt_venda = DateTime.Parse(row["DTA_VENDA"].ToString());
                int mes_venda = dt_venda.Month;

                // The same routing rule as in the returns loop: rows in the window add to the
                // money totals, and rows from the earlier window add only to QUANTIDADEMA.
                if (((MostraSomentePeriodo) &&
                (dt_venda >= data_inicio) && (dt_venda <= data_fim)) ||
                ((!MostraSomentePeriodo) && (mes_venda == Mes_Base)))
                {
                    double VAL_CORTESIA = StringExtensionMethods.ToFloat(row["CORTESIA"].ToString());
                    double VAL_VENDA_INTERNA = StringExtensionMethods.ToFloat(row["VAL_VENDA_INTERNA"].ToString());
                    double VALOR_VENDAS = StringExtensionMethods.ToFloat(row["VALOR_VENDA"].ToString());
                    double VALOR_CUSTO = StringExtensionMethods.ToFloat(row["VALOR_CUSTO"].ToString());
                    int QUANTIDADE = StringExtensionMethods.ToInt(row["QUANTIDADE"].ToString());

                    double VALOR_CUSTO_HIST = StringExtensionMethods.ToFloat(row["VALOR_CUSTO_HIST"].ToString());
                    double VALOR_CUSTO_PRES = StringExtensionMethods.ToFloat(row["VALOR_CUSTO_PRES"].ToString());
                    double VALOR_VENDA_PRES = 0;
                    if (StringExtensionMethods.ToFloat(row["VALOR_VENDA_PRES"].ToString()) > 0)
                    {
                        VALOR_VENDA_PRES = StringExtensionMethods.ToFloat(row["VALOR_VENDA_PRES"].ToString());
                    }
                    else
                    {
                        VALOR_VENDA_PRES = StringExtensionMethods.ToFloat(row["VALOR_VENDA"].ToString());
                    }

                    // For an existing row, the stored totals are added to this query row's values,
                    // and the sums are written back below. For example, a stored VAL_VENDA of
                    // -50000 from a return plus a sale of 120000 gives 70000.
                    DataRow vendas = veiculosVendidos.Rows.Find(nomeVendedor);
                    if (vendas != null)
                    {
                        VAL_CORTESIA = VAL_CORTESIA + StringExtensionMethods.ToFloat(vendas["CORTESIA"].ToString());                        
                        VAL_VENDA_INTERNA = VAL_VENDA_INTERNA + StringExtensionMethods.ToFloat(vendas["VENDA_INTERNA"].ToString());
                        VALOR_VENDAS = VALOR_VENDAS + StringExtensionMethods.ToFloat(vendas["VAL_VENDA"].ToString());
                        VALOR_CUSTO = VALOR_CUSTO + StringExtensionMethods.ToFloat(vendas["VAL_CUSTO"].ToString());
                        QUANTIDADE = QUANTIDADE + StringExtensionMethods.ToInt(vendas["QUANTIDADE"].ToString());

                        VALOR_CUSTO_HIST = VALOR_CUSTO_HIST + StringExtensionMethods.ToFloat(vendas["VAL_CUSTO_HIST"].ToString());
                        VALOR_CUSTO_PRES = VALOR_CUSTO_PRES + StringExtensionMethods.ToFloat(vendas["VAL_CUSTO_PRES"].ToString());
                        VALOR_VENDA_PRES = VALOR_VENDA_PRES + StringExtensionMethods.ToFloat(vendas["VAL_VENDA_PRES"].ToString());
                    }
                    else
                    {

                        // The new row is added before its goals are set. Values written afterwards
                        // still reach it, because this DataRow object is the one held by the
                        // table.
                        vendas = veiculosVendidos.NewRow();
                        vendas["_ORDEMLINHA"] = "";
                        vendas["VENDEDOR"] = vendedor;
                        vendas["NOME_VENDEDOR"] = nomeVendedor;

                        veiculosVendidos.Rows.Add(vendas);

                        double VAL_Obj = 0, QTD_Obj = 0, LUC_Obj = 0;
                        new FatObjetivoVendedor().BuscaObjetivosVendedor(vendedor, data_inicio, data_fim, out VAL_Obj, out QTD_Obj, out LUC_Obj, empresa, revenda, emp_Revenda);
                        vendas["VAL_OBJETIVO"] = VAL_Obj;
                        vendas["QTD_OBJETIVO"] = QTD_Obj;
                        vendas["LUC_OBJETIVO"] = LUC_Obj;

                    }

                    // The differences are recomputed from the running totals. VAL_VENDA 70000
                    // against a goal of 200000 gives DIF_VAL -130000, and QUANTIDADE 2 against 4
                    // gives DIF_QTD -2.
                    vendas["DIF_VAL"] = VALOR_VENDAS - StringExtensionMethods.ToFloat(vendas["VAL_OBJETIVO"].ToString());
                    vendas["DIF_QTD"] = QUANTIDADE - StringExtensionMethods.ToFloat(vendas["QTD_OBJETIVO"].ToString());

                    vendas["CORTESIA"] = VAL_CORTESIA;                     
                    vendas["VENDA_INTERNA"] = VAL_VENDA_INTERNA;
                    vendas["VAL_VENDA"] = VALOR_VENDAS;
                    vendas["VAL_CUSTO"] = VALOR_CUSTO;
                    vendas["QUANTIDADE"] = QUANTIDADE;

                    vendas["VAL_CUSTO_HIST"] = VALOR_CUSTO_HIST;
                    vendas["VAL_CUSTO_PRES"] = VALOR_CUSTO_PRES;
                    vendas["VAL_VENDA_PRES"] = VALOR_VENDA_PRES;
                }
                else
                {
                    // Sales from the earlier window add their count to QUANTIDADEMA, which may
                    // already hold a negative return count for the seller.
                    int QUANTIDADE = StringExtensionMethods.ToInt(row["QUANTIDADE"].ToString());
                    DataRow vendas = veiculosVendidos.Rows.Find(nomeVendedor);
                    if (vendas != null)
                    {
                        QUANTIDADE = QUANTIDADE + StringExtensionMethods.ToInt(vendas["QUANTIDADEMA"].ToString());
                    }
                    else
                    {
                        vendas = veiculosVendidos.NewRow();
                        vendas["_ORDEMLINHA"] = "";
                        vendas["VENDEDOR"] = vendedor;
                        vendas["NOME_VENDEDOR"] = nomeVendedor;
                        veiculosVendidos.Rows.Add(vendas);

                        double VAL_Obj = 0, QTD_Obj = 0, LUC_Obj = 0;
                        new FatObjetivoVendedor().BuscaObjetivosVendedor(vendedor, data_inicio, data_fim, out VAL_Obj, out QTD_Obj, out LUC_Obj, empresa, revenda, emp_Revenda);
                        vendas["VAL_OBJETIVO"] = VAL_Obj;
                        vendas["QTD_OBJETIVO"] = QTD_Obj;
                        vendas["LUC_OBJETIVO"] = LUC_Obj;
                    }

                    vendas["QUANTIDADEMA"] = QUANTIDADE;
                }

            }

            // Profit columns are filled once all movements are merged, so they reflect sales net
            // of returns. The row whose VENDEDOR is 99999997 is left without NOME_VENDEDOR_ORD and
            // profit values.
            foreach (DataRow row in veiculosVendidos.Rows)
            {
                if (StringExtensionMethods.ToInt(row["VENDEDOR"].ToString()) != 99999997)
                {
                    row["NOME_VENDEDOR_ORD"] = row["NOME_VENDEDOR"];
                    if (StringExtensionMethods.ToFloat(row["VAL_VENDA"].ToString()) > 0)
                    {
                        // Gross profit is sale minus cost plus courtesy minus internal sale, and
                        // its percentage divides it by the sale value. For example, sale 100000,
                        // cost 90000, courtesy 2000 and internal sale 500 give 11500, or 11.5
                        // percent. Net profit is present sale minus present cost.
                        row["RENTABILIDADE"] = StringExtensionMethods.ToFloat(row["VAL_VENDA"].ToString()) - StringExtensionMethods.ToFloat(row["VAL_CUSTO"].ToString()) + 
                                               StringExtensionMethods.ToFloat(row["CORTESIA"].ToString()) - 
                                               StringExtensionMethods.ToFloat(row["VENDA_INTERNA"].ToString());
                        row["RENTABILIDADE_PER"] = StringExtensionMethods.ToFloat(row["RENTABILIDADE"].ToString()) / StringExtensionMethods.ToFloat(row["VAL_VENDA"].ToString()) * 100;
                        row["RENTABILIDADE_LIQ"] = StringExtensionMethods.ToFloat(row["VAL_VENDA_PRES"].ToString()) - StringExtensionMethods.ToFloat(row["VAL_CUSTO_PRES"].ToString());
                        // The net percentage divides by present sale value only when that value is
                        // not within 1e-06 of zero. Otherwise it writes 0, so no division by zero
                        // happens.
                        if(!StringExtensionMethods.ToFloat(row["VAL_VENDA_PRES"].ToString()).IsEqual(0, 1e-06f))
                            row["RENTABILIDADE_LIQ_PER"] = StringExtensionMethods.ToFloat(row["RENTABILIDADE_LIQ"].ToString()) / StringExtensionMethods.ToFloat(row["VAL_VENDA_PRES"].ToString()) * 100;
                        else
                            row["RENTABILIDADE_LIQ_PER"] = 0;
                    }
                    else
                    {
                        // A seller without a positive sale total, such as one with only returns or
                        // only earlier-window movement, gets all four profit columns cleared.
                        row["RENTABILIDADE"] = null;
                        row["RENTABILIDADE_PER"] = null;
                        row["RENTABILIDADE_LIQ"] = null;
                        row["RENTABILIDADE_LIQ_PER"] = null;
                    }
                }
            }

            return veiculosVendidos;
        }

        /// <summary>
        /// Returns the detailed table: one row per vehicle movement line of sales and returns in
        /// the window, plus direct-sale vehicles when VendaDireta is set, each with its own profit
        /// values. Only the requested window is read, with no previous-month span. Returns are told
        /// apart by the TIPO column rather than by a separate query.
        /// </summary>
        public DataTable ConsultaVeiculosVendedorAnalitico(DateTime dataInicio, DateTime dataFim, String empresaRevenda,
            int NovoUsado, bool ImprimirSomentePeriodo, String DeptoVeiculo, int ConsiderarRevenda,
            String Familia, string TransDevolucao, bool Usuario, bool VendaDireta)
        {
            String BancoDados = Conexao.BancoDados();
            DateTime data_inicio = dataInicio;
            DateTime data_fim = dataFim;
            String emp_Revenda = empresaRevenda;
            Boolean TodasEmpresas = empresaRevenda == "";

            int Novo_Usado = NovoUsado;
            bool MostraSomentePeriodo = ImprimirSomentePeriodo;

            String Depto_Veiculo = MontaListaIn(DeptoVeiculo);
            int ConsiderarRevenda1 = ConsiderarRevenda;
            String Familia1 = MontaListaIn(Familia);
            string TransDevolucao1 = TransDevolucao;
            bool Usuario1 = Usuario;
            bool venDireta = VendaDireta;

            // Restricts seller links to TIPO_VENDEDOR 'N' or no type. For databases other than
            // Oracle, it is part of the ON clause of the outer join, so movements without such a
            // seller are kept with empty seller columns. For Oracle, it sits in the WHERE list
            // next to the (+) joins.
            String clausuleVendedor = "   and ( (FNV.TIPO_VENDEDOR = 'N') " +
                                       " or (FNV.TIPO_VENDEDOR IS NULL)) ";

            // Type name used in the CAST of DTA_ENTRADA_SAIDA in the select below.
            String TIPODATA = " DATE ";

            String SQL = "";

            // One select is built per company/branch. PegaBrirazoRevenda takes the next entry off
            // this string through ref, and the loop ends when nothing is left.
            String FilialConsultaAux = emp_Revenda;

            // When empresaRevenda is empty, the body runs once with no company/branch condition.
            // Otherwise it repeats while entries remain.
            do
            {

                // With VendaDireta, the model description gets the 'V.NORMAL   - ' prefix. Oracle
                // concatenates the literal directly, while other databases cast it to VARCHAR(13)
                // first. The prefix is later cut back out as TIPO_VENDA.
                SQL += " select FAM.DES_FAMILIA, ";
                if (venDireta)
                {
                    if (BancoDados == "ORACLE")
                    {
                        SQL += " " +
                        " 'V.NORMAL   - ' || MOD.DES_MODELO DES_MODELO,";
                    }
                    else
                    {
                        SQL += "  CAST('V.NORMAL   - ' AS VARCHAR(13)) || MOD.DES_MODELO DES_MODELO,";
                    }
                }
                else
                {
                    SQL += " MOD.DES_MODELO, ";
                }

                // With Usuario set, seller code and name belong to the user linked to the seller
                // and are read through two scalar subqueries. Otherwise they are the seller
                // register's own code and name.
                if (Usuario1)
                {
                    SQL += "   (SELECT USU.USUARIO FROM GER_USUARIO USU WHERE USU.USUARIO = VEN.USUARIO) VENDEDOR," +
                     "    (SELECT USU.NOME    FROM GER_USUARIO USU WHERE USU.USUARIO = VEN.USUARIO) NOME_VENDEDOR, ";
                }
                else
                {
                    SQL += "   VEN.VENDEDOR," +
                     "    VEN.NOME NOME_VENDEDOR, ";
                }

                // TIPO_MOV is the constant 'S' in every row of this select. The client document is
                // the CPF for clients with FISJUR 'F' and the CGC for 'J'; any other value gives
                // ''.
                SQL += "   CAST('S' AS VARCHAR(1)) TIPO_MOV, ";
                
                // Historic and present cost are each, per vehicle, the sum of active formula lines
                // marked CUSTO_TOTAL '+' (or TIPO 'B' with INCIDENCIA '(' or ')') minus the lines
                // marked '-'. COALESCE turns a vehicle without lines into 0. For example, plus
                // lines of 80000 and 3000 and a minus line of 1000 give 82000. LUCRO_BRUTO works
                // the same way on its own marks. NEGOCIACAO and PROPOSTA are the largest values
                // among proposals of the same company, branch and contact whose SITUACAO is not
                // '8'.
                SQL += "       CLI.NOME NOME_CLIENTE," +
                        "       (case " +
                        "          when CLI.FISJUR = 'F' then " +
                        "        (select cast(CPF as varchar(12)) from FAT_PESSOA_FISICA where CLIENTE = CLI.CLIENTE) " +
                        "         when CLI.FISJUR = 'J' then " +
                        "        (select CGC from FAT_PESSOA_JURIDICA where CLIENTE = CLI.CLIENTE) " +
                        "         else '' " +
                        "         end) CLIENTE_CPF_CNPJ," +
                        "        CLI.MUNICIPIO_ENTREGA CIDADE," +
                        "        FMC.TIPO_TRANSACAO," +
                        "        VEI.NUMERO_NOTA_NFSAIDA," +
                        "        VEI.NUMERO_NOTA_NFENTRADA," +
                        "        VEI.DTA_ENTRADA," +
                        "        VEI.DTA_VENDA," +
                        "        FMC.NUMERO_NOTA_FISCAL," +
                    "        CAST(FMC.DTA_ENTRADA_SAIDA AS " + TIPODATA + ") DTA_ENTRADA_SAIDA," +
                        "        FMC.FATOPERACAO_ORIGINAL," +
                        "        VEI.VAL_PRESENTE_VENDA," +
                        "        (FMV.VAL_TOTAL - coalesce(FMV.VAL_DESCONTO,0)) VALOR_VENDA," +
                        "        FMV.VAL_CUSTO VALOR_CUSTO_CONTABIL," +
                        "        VEI.CHASSI," +
                        "        FMC.DEPARTAMENTO," +
                        "        VEI.NOVO_USADO," +
                        "        VEI.SITUACAO," +
                        "        VEI.VEICULO," +
                        "        VEI.EMPRESA," +
                        "        VEI.REVENDA_ORIGEM REVENDA, " +
                        " " +
                        "        (COALESCE((SELECT SUM(VVC.VAL_HISTORICO) " +
                        "                   FROM VEI_VEICULO_CUSTEIO VVC, " +
                        "                        VEI_FORMULA_LINHA   VFL " +
                        "                  WHERE VVC.EMPRESA = VEI.EMPRESA " +
                        "                    AND VVC.VEICULO = VEI.VEICULO " +
                        "                    AND VVC.EMPRESA = VFL.EMPRESA " +
                        "                    AND VVC.FORMULA = VFL.FORMULA " +
                        "                    AND VVC.LINHA_FORMULA = VFL.LINHA_FORMULA " +
                        "                    AND (VFL.CUSTO_TOTAL = '+' or (VFL.TIPO = 'B' AND (VFL.INCIDENCIA = '(' OR VFL.INCIDENCIA = ')')))" +
                        "                    AND VFL.STATUS  = 'A' " +
                        "                 GROUP BY VVC.EMPRESA, VVC.VEICULO),0)- " +
                        "           COALESCE((SELECT SUM(VVC.VAL_HISTORICO) " +
                        "                  FROM VEI_VEICULO_CUSTEIO VVC, " +
                        "                       VEI_FORMULA_LINHA   VFL " +
                        "                  WHERE VVC.EMPRESA = VEI.EMPRESA " +
                        "                   AND VVC.VEICULO = VEI.VEICULO " +
                        "                   AND VVC.EMPRESA = VFL.EMPRESA " +
                        "                   AND VVC.FORMULA = VFL.FORMULA " +
                        "                   AND VVC.LINHA_FORMULA = VFL.LINHA_FORMULA " +
                        "                   AND VFL.CUSTO_TOTAL = '-' " +
                        "                   AND VFL.STATUS  = 'A' " +
                        "                 GROUP BY VVC.EMPRESA, VVC.VEICULO),0)) VALOR_CUSTO_HIST, " +
                        " " +
                        "       (COALESCE((SELECT SUM(VVC.VAL_PRESENTE) " +
                        "                   FROM VEI_VEICULO_CUSTEIO VVC, " +
                        "                        VEI_FORMULA_LINHA   VFL " +
                        "                  WHERE VVC.EMPRESA = VEI.EMPRESA " +
                        "                   AND VVC.VEICULO = VEI.VEICULO " +
                        "                   AND VVC.EMPRESA = VFL.EMPRESA " +
                        "                   AND VVC.FORMULA = VFL.FORMULA " +
                        "                   AND VVC.LINHA_FORMULA = VFL.LINHA_FORMULA " +
                        "                   AND (VFL.CUSTO_TOTAL = '+' or (VFL.TIPO = 'B' AND (VFL.INCIDENCIA = '(' OR VFL.INCIDENCIA = ')')))" +
                        "                    AND VFL.STATUS  = 'A' " +
                        "                 GROUP BY VVC.EMPRESA, VVC.VEICULO),0)- " +
                        "           COALESCE((SELECT SUM(VVC.VAL_PRESENTE) " +
                        "                  FROM VEI_VEICULO_CUSTEIO VVC, " +
                        "                       VEI_FORMULA_LINHA   VFL " +
                        "                 WHERE VVC.EMPRESA = VEI.EMPRESA " +
                        "                   AND VVC.VEICULO = VEI.VEICULO " +
                        "                   AND VVC.EMPRESA = VFL.EMPRESA " +
                        "                   AND VVC.FORMULA = VFL.FORMULA " +
                        "                   AND VVC.LINHA_FORMULA = VFL.LINHA_FORMULA " +
                        "                   AND VFL.CUSTO_TOTAL = '-' " +
                        "                   AND VFL.STATUS  = 'A' " +
                        "                 GROUP BY VVC.EMPRESA, VVC.VEICULO),0)) VALOR_CUSTO_PRES, " +
                        "       (COALESCE((SELECT SUM(VVC.VAL_PRESENTE) " +
                        "                  FROM VEI_VEICULO_CUSTEIO VVC, " +
                        "                       VEI_FORMULA_LINHA   VFL " +
                        "                  WHERE VVC.EMPRESA = VEI.EMPRESA " +
                        "                   AND VVC.VEICULO = VEI.VEICULO " +
                        "                   AND VVC.EMPRESA = VFL.EMPRESA " +
                        "                   AND VVC.FORMULA = VFL.FORMULA " +
                        "                   AND VVC.LINHA_FORMULA = VFL.LINHA_FORMULA " +
                        "                   AND VFL.LUCRO_BRUTO = '+' " +
                        "                   AND VFL.STATUS  = 'A' " +
                        "                 GROUP BY VVC.EMPRESA, VVC.VEICULO),0)- " +
                        "           COALESCE((SELECT SUM(VVC.VAL_PRESENTE) " +
                        "                  FROM VEI_VEICULO_CUSTEIO VVC, " +
                        "                       VEI_FORMULA_LINHA   VFL " +
                        "                 WHERE VVC.EMPRESA = VEI.EMPRESA " +
                        "                   AND VVC.VEICULO = VEI.VEICULO " +
                        "                   AND VVC.EMPRESA = VFL.EMPRESA " +
                        "                   AND VVC.FORMULA = VFL.FORMULA " +
                        "                   AND VVC.LINHA_FORMULA = VFL.LINHA_FORMULA " +
                        "                   AND VFL.LUCRO_BRUTO = '-' " +
                        "                   AND VFL.STATUS  = 'A' " +
                        "                 GROUP BY VVC.EMPRESA, VVC.VEICULO),0)) LUCRO_BRUTO, " +
                        "         ((SELECT max(NEGOCIACAO_FINAL) " +
                        "                   FROM VEI_PROPOSTA PRO " +
                        "                  WHERE PRO.EMPRESA = FMC.EMPRESA " +
                        "                    AND PRO.REVENDA = FMC.REVENDA " +
                        "                    and PRO.SITUACAO <> '8' " +
                        "                   AND PRO.CONTATO = FMC.CONTATO)) NEGOCIACAO, " +
                        "         ((SELECT max(PROPOSTA) " +
                        "                   FROM VEI_PROPOSTA PRO " +
                        "                  WHERE PRO.EMPRESA = FMC.EMPRESA " +
                        "                    AND PRO.REVENDA = FMC.REVENDA " +
                        "                    and PRO.SITUACAO <> '8' " +
                        "                   AND PRO.CONTATO = FMC.CONTATO)) PROPOSTA,  " +
                        "         CAST(TT.TIPO AS VARCHAR(1)) TIPO";

                // Oracle gets the comma-join form with (+) outer joins. The text ends in 'and', so
                // the status test that follows completes it.
                if (BancoDados == "ORACLE")
                {

                    SQL += "  from FAT_MOVIMENTO_CAPA FMC,        FAT_MOVIMENTO_VEICULO FMV,        FAT_NOTAS_VENDEDOR FNV,        VEI_VEICULO VEI,        FAT_VENDEDOR VEN,        VEI_MODELO MOD,        FAT_CLIENTE CLI,        FAT_TIPO_TRANSACAO TT,        VEI_FAMILIA FAM  where FMC.EMPRESA = FMV.EMPRESA    and FMC.REVENDA = FMV.REVENDA    and FMC.NUMERO_NOTA_FISCAL = FMV.NUMERO_NOTA_FISCAL    and FMC.SERIE_NOTA_FISCAL  = FMV.SERIE_NOTA_FISCAL    and FMC.TIPO_TRANSACAO = FMV.TIPO_TRANSACAO    and FMC.CONTADOR = FMV.CONTADOR " + clausuleVendedor + "   and FMC.EMPRESA = FNV.EMPRESA (+)    and FMC.REVENDA = FNV.REVENDA (+)    and FMC.NUMERO_NOTA_FISCAL = FNV.NUMERO_NOTA_FISCAL (+)    and FMC.SERIE_NOTA_FISCAL = FNV.SERIE_NOTA_FISCAL (+)    and FMC.TIPO_TRANSACAO = FNV.TIPO_TRANSACAO (+)    and FMC.CONTADOR = FNV.CONTADOR (+)    and FNV.EMPRESA = VEN.EMPRESA (+)    and FNV.REVENDA = VEN.REVENDA (+)    and FNV.VENDEDOR = VEN.VENDEDOR (+)    and FMC.CLIENTE = CLI.CLIENTE (+)    and FMV.EMPRESA = VEI.EMPRESA (+)    and FMV.VEICULO = VEI.VEICULO (+)    and VEI.EMPRESA = MOD.EMPRESA (+)    and VEI.MODELO = MOD.MODELO (+)    and MOD.EMPRESA = FAM.EMPRESA (+)    and MOD.FAMILIA = FAM.FAMILIA (+)    and FMC.TIPO_TRANSACAO = TT.TIPO_TRANSACAO    and ";
                }
                else
                {

                    // Other databases get ANSI joins. VEI_FAMILIA, FAT_TIPO_TRANSACAO and
                    // FAT_CLIENTE are inner joins here, so a movement lacking any of them is left
                    // out. The text ends with WHERE for the status test to follow.
                    SQL += " " +
                "FROM   FAT_MOVIMENTO_CAPA FMC " +
                "  INNER JOIN FAT_MOVIMENTO_VEICULO FMV ON (FMC.EMPRESA = FMV.EMPRESA) AND (FMC.REVENDA = FMV.REVENDA) " +
                "        AND (FMC.NUMERO_NOTA_FISCAL = FMV.NUMERO_NOTA_FISCAL) AND (FMC.SERIE_NOTA_FISCAL = FMV.SERIE_NOTA_FISCAL) AND (FMC.TIPO_TRANSACAO = FMV.TIPO_TRANSACAO) AND (FMC.CONTADOR = FMV.CONTADOR) " +
                "  LEFT OUTER JOIN VEI_VEICULO VEI ON (FMV.EMPRESA = VEI.EMPRESA) AND (FMV.VEICULO = VEI.VEICULO) " +
                "  LEFT OUTER JOIN VEI_MODELO MOD ON (VEI.EMPRESA = MOD.EMPRESA) AND (VEI.MODELO = MOD.MODELO) " +
                "  INNER JOIN VEI_FAMILIA FAM ON (MOD.EMPRESA = FAM.EMPRESA) AND (MOD.FAMILIA = FAM.FAMILIA) " +
                "  INNER JOIN FAT_TIPO_TRANSACAO TT ON (FMC.TIPO_TRANSACAO = TT.TIPO_TRANSACAO) " +
                "  LEFT OUTER JOIN FAT_NOTAS_VENDEDOR FNV ON (FMC.EMPRESA = FNV.EMPRESA) AND (FMC.REVENDA = FNV.REVENDA)" +
                "        AND (FMC.NUMERO_NOTA_FISCAL = FNV.NUMERO_NOTA_FISCAL) AND (FMC.SERIE_NOTA_FISCAL = FNV.SERIE_NOTA_FISCAL) AND (FMC.TIPO_TRANSACAO = FNV.TIPO_TRANSACAO) AND (FMC.CONTADOR = FNV.CONTADOR) " + clausuleVendedor + " " +
                " LEFT OUTER JOIN FAT_VENDEDOR VEN ON (FNV.EMPRESA = VEN.EMPRESA) AND (FNV.REVENDA = VEN.REVENDA) AND (FNV.VENDEDOR = VEN.VENDEDOR) " +
                "  INNER JOIN FAT_CLIENTE CLI ON (FMC.CLIENTE = CLI.CLIENTE) " +
                " WHERE ";
                }
                // The status test completes either FROM text, and every condition after it starts
                // with 'and'.
                SQL += " FMC.STATUS = 'F' ";

                // PegaBrirazoRevenda returns the condition for the next entry and shortens
                // FilialConsultaAux through ref. The other filters are appended after it, so each
                // unioned select carries the full set of conditions for its own entry.
                if (FilialConsultaAux != "")
                {
                    ConsultaGerencialUtils Util = new ConsultaGerencialUtils();
                    if (ConsiderarRevenda1 != 0)
                    {
                        SQL += " and (" + Util.PegaBrirazoRevenda(ref FilialConsultaAux, "FMC.EMPRESA_ORIGEM", "FMC.REVENDA_ORIGEM") + ")";
                    }
                    else
                    {
                        SQL += " and (" + Util.PegaBrirazoRevenda(ref FilialConsultaAux, "FMC.EMPRESA", "FMC.REVENDA") + ")";
                    }
                }

                // Sales (TIPO 'S', SUBTIPO 'N') and returns are read in the same select. Returns
                // use TIPO 'E' with SUBTIPO 'D' by default, or the explicit TransDevolucao list.
                // The parenthesis opened here is closed in either branch below.
                SQL += " and ((TT.TIPO = 'S' and TT.SUBTIPO_TRANSACAO = 'N') or ";

                if (TransDevolucao1.Length < 1)
                {
                    SQL += " (TT.TIPO = 'E' and TT.SUBTIPO_TRANSACAO = 'D')) ";
                }
                else
                {
                    SQL += " (TT.TIPO_TRANSACAO in (" + ConsultaGerencialUtils.PreparaIn(TransDevolucao1) + "))) ";
                }

                // A single window is read: dataInicio to dataFim in period mode, or the first day
                // of dataFim's month to dataFim otherwise.
                if (MostraSomentePeriodo)
                {
                    SQL += "   and (FMC.DTA_ENTRADA_SAIDA between " + CNPUtils.DataPSql(data_inicio, BancoDados) + " and " +
                           CNPUtils.DataPSql(data_fim, BancoDados) + ") ";
                }
                else
                {
                    SQL += "   and (FMC.DTA_ENTRADA_SAIDA between " + CNPUtils.DataPSql(data_fim.PrimeiroDia(), BancoDados) + " and " +
                           CNPUtils.DataPSql(data_fim, BancoDados) + ") ";
                }

                if (Depto_Veiculo != "")
                    SQL += " and FMC.DEPARTAMENTO in (" + Depto_Veiculo + ")";

                if (Novo_Usado == 0)
                { //Somente Novo
                    SQL += "   and VEI.NOVO_USADO = 'N'";
                }
                else if (Novo_Usado == 1)
                { //Somente Usado
                    SQL += "   and VEI.NOVO_USADO = 'U'";
                }

                if(Familia1 != "")
                    SQL += "   and MOD.FAMILIA IN ("+Familia1+")";

                // UNION is written only when another entry is left, so every UNION is followed by
                // the next entry's select.
                if (FilialConsultaAux != "")
                {
                    SQL += " UNION ";
                }
            } while (FilialConsultaAux != "");

            // The direct-sale select is appended with its own UNION and yields the same 32 columns
            // in the same order as the selects above. Result names come from the first select, so
            // its 'VD ' literal appears under TIPO_TRANSACAO and its credit notification number
            // under NUMERO_NOTA_NFSAIDA.
            if (venDireta)
            {
                SQL += " union  select FAM.DES_FAMILIA, ";
                if (BancoDados == "ORACLE")
                {
                    SQL += "    CASE VEI.TIPO_VENDA" +
                            "          WHEN 'F' THEN 'V.FROTISTA - ' || MOD.DES_MODELO" +
                            "                    ELSE 'V.DIRETA   - ' || MOD.DES_MODELO" +
                            "    END DES_MODELO,";
                }
                else
                {
                    SQL += "    CASE VEI.TIPO_VENDA" +
                            "          WHEN 'F' THEN CAST('V.FROTISTA - ' AS VARCHAR(13)) || MOD.DES_MODELO" +
                            "                    ELSE CAST('V.DIRETA   - ' AS VARCHAR(13)) || MOD.DES_MODELO" +
                            "    END DES_MODELO,";
                }
                if (Usuario1)
                {
                    SQL += "   (SELECT USU.USUARIO FROM GER_USUARIO USU WHERE USU.USUARIO = VEN.USUARIO) VENDEDOR," +
                    "    (SELECT USU.NOME    FROM GER_USUARIO USU WHERE USU.USUARIO = VEN.USUARIO) NOME_VENDEDOR, ";
                }
                else
                {
                    SQL += "   VEN.VENDEDOR," +
                    "    VEN.NOME NOME_VENDEDOR, ";
                }
                // Direct-sale rows have no movement, so fixed values fill the movement columns.
                // DTA_ENTRADA_SAIDA is dataFim, the invoice and operation numbers are 0, the sale
                // value is VAL_PRESENTE_VENDA and every cost column is VAL_COMPRA. The client is
                // the owner record with the same chassis whose acquisition date equals the sale
                // date.
                SQL += "       CAST('S' AS VARCHAR(1)) TIPO_MOV," +

                        "       CLI.NOME NOME_CLIENTE," +
                        "       CAST('' AS VARCHAR(18)) CLIENTE_CPF_CNPJ," +
                        "       CLI.MUNICIPIO_ENTREGA CIDADE," +
                        "       'VD '," +
                        "       cast(VEI.NOTIFICACAO_CREDITO AS NUMERIC(12,0)) NUMERO_NOTA_NFSAIDA," +
                        "       VEI.NUMERO_NOTA_NFENTRADA," +
                        "       VEI.DTA_ENTRADA," +
                        "       VEI.DTA_VENDA," +
                        "       CAST(0 AS NUMERIC(17,2)) NUMERO_NOTA_FISCAL," +
                        "       " + CNPUtils.DataPSql(data_fim, BancoDados) + " DTA_ENTRADA_SAIDA," +
                        "       CAST(0 AS INTEGER) FATOPERACAO_ORIGINAL," +
                        "       VEI.VAL_PRESENTE_VENDA," +
                        "       cast(VEI.VAL_PRESENTE_VENDA AS NUMERIC(17,2)) VALOR_VENDA," +
                        "       VEI.VAL_COMPRA VALOR_CUSTO_CONTABIL," +
                        "       VEI.CHASSI," +
                        "       VEI.DEPARTAMENTO," +
                        "       VEI.NOVO_USADO," +
                        "       VEI.SITUACAO," +
                        "       VEI.VEICULO," +
                        "       VEI.EMPRESA," +
                        "       VEI.REVENDA_ORIGEM REVENDA, " +
                        " " +
                        "       VEI.VAL_COMPRA VALOR_CUSTO_HIST," +
                        "       VEI.VAL_COMPRA VALOR_CUSTO_PRES," +
                        "       CAST ((VEI.VAL_PRESENTE_VENDA - VEI.VAL_COMPRA) AS NUMERIC (17,2)) LUCRO_BRUTO," +
                        "       cast(0 as numeric(6)) NEGOCIACAO," +
                        "       cast(0 as numeric(6)) PROPOSTA," +

                        "       CAST('S' AS VARCHAR(1)) TIPO" +

                        "  from VEI_VEICULO VEI" +
                        "       INNER JOIN VEI_MODELO MOD ON " +
                        "          (VEI.EMPRESA = MOD.EMPRESA AND " +
                        "          VEI.MODELO  = MOD.MODELO)" +
                        "       INNER JOIN VEI_FAMILIA FAM ON " +
                        "          (MOD.EMPRESA = FAM.EMPRESA AND " +
                        "          MOD.FAMILIA = FAM.FAMILIA)" +
                        "       LEFT OUTER JOIN FAT_VENDEDOR VEN ON " +
                        "         (VEI.EMPRESA_VENDEDOR_VD = VEN.EMPRESA AND " +
                        "          VEI.REVENDA_VENDEDOR_VD = VEN.REVENDA AND " +
                        "          VEI.VENDEDOR_VD = VEN.VENDEDOR)" +
                        "       LEFT OUTER JOIN OFI_FICHA_PROPRIETARIO OFI ON " +
                        "         (VEI.CHASSI = OFI.CHASSI AND " +
                        "           VEI.DTA_VENDA = OFI.DTA_AQUISICAO)" +
                        "       LEFT OUTER JOIN FAT_CLIENTE CLI ON " +
                        "         (OFI.CLIENTE = CLI.CLIENTE)" +
                        " where VEI.DTA_NOTIFICACAO_CREDITO IS NOT NULL" +
                        " and   VEI.TIPO_VENDA IN ('D', 'F') ";

                // The same single window as the movement select, applied to the vehicle's sale
                // date.
                if (MostraSomentePeriodo)
                {
                    SQL += "   and (VEI.DTA_VENDA between " + CNPUtils.DataPSql(data_inicio, BancoDados) + " and " +
                           CNPUtils.DataPSql(data_fim, BancoDados) + ") ";
                }
                else
                {
                    SQL += "   and (VEI.DTA_VENDA between " + CNPUtils.DataPSql(data_fim.PrimeiroDia(), BancoDados) + " and " +
                           CNPUtils.DataPSql(data_fim, BancoDados) + ") ";
                }

                // Company/branch filtering works as in the summary's direct-sale part. When
                // ConsiderarRevenda is non-zero it goes through the seller's default user branch.
                // Otherwise it tests the vehicle's company and origin branch.
                if (emp_Revenda != "" && !TodasEmpresas)
                {
                    if (ConsiderarRevenda1 != 0)
                    {
                        SQL += "   and VEN.USUARIO = (select min(USUARIO) " +
                                "                       from   GER_USUARIO_REVENDA GUR " +
                                "                       where  GUR.PADRAO = 'S'" +
                                "                      and ( " + GeralUtils.SQLEmpresaRevenda(emp_Revenda, "GUR.EMPRESA", "GUR.REVENDA", 2) + ")" +
                                "                      and    GUR.USUARIO = VEN.USUARIO )";
                    }
                    else
                    {
                        SQL += " and (" + GeralUtils.SQLEmpresaRevenda(emp_Revenda, "VEI.EMPRESA", "VEI.REVENDA_ORIGEM", 2) + ")";
                    }
                }

                if (Novo_Usado == 0)
                { //Somente Novo
                    SQL += "   and VEI.NOVO_USADO = 'N'";
                }
                else if (Novo_Usado == 1)
                { //Somente Usado
                    SQL += "   and VEI.NOVO_USADO = 'U'";
                }
            }

            // Ordering by positions 1, 2 and 3 sorts the whole union by family, model description
            // and seller.
            SQL += " order by 1, 2, 3 ";

            // The output columns hold text, as in the summary table, and their order differs from
            // the query's, so values are copied by name below.
            DataTable tbAux = new DataTable("VEICULOS_VENDIDOS");
            tbAux.Columns.Add("DES_FAMILIA");
            tbAux.Columns.Add("DES_MODELO");
            tbAux.Columns.Add("CHASSI");
            tbAux.Columns.Add("NOME_VENDEDOR");
            tbAux.Columns.Add("NOME_CLIENTE");
            tbAux.Columns.Add("CLIENTE_CPF_CNPJ");
            tbAux.Columns.Add("CIDADE");
            tbAux.Columns.Add("NUMERO_NOTA_NFSAIDA");
            tbAux.Columns.Add("NUMERO_NOTA_NFENTRADA");
            tbAux.Columns.Add("DTA_ENTRADA");
            tbAux.Columns.Add("DTA_VENDA");
            tbAux.Columns.Add("VALOR_VENDA");
            tbAux.Columns.Add("VALOR_VENDA_PRES");
            tbAux.Columns.Add("VALOR_CUSTO_CONTABIL");
            tbAux.Columns.Add("VALOR_CUSTO_PRES");
            tbAux.Columns.Add("VALOR_CUSTO_HIST");
            tbAux.Columns.Add("PER_RENTABILIDADE_BRUTA");
            tbAux.Columns.Add("PER_RENTABILIDADE_PRES");
            tbAux.Columns.Add("PER_RENTABILIDADE_HIST");
            tbAux.Columns.Add("VALOR_RENT_PRES");
            tbAux.Columns.Add("VALOR_RENT_BRUTA");
            tbAux.Columns.Add("VALOR_RENT_HIST");
            tbAux.Columns.Add("VEICULO");
            tbAux.Columns.Add("DEPARTAMENTO");
            tbAux.Columns.Add("NOVO_USADO");
            tbAux.Columns.Add("TIPO_MOV");
            tbAux.Columns.Add("SITUACAO");
            tbAux.Columns.Add("PROPOSTA");
            tbAux.Columns.Add("NEGOCIACAO");
            tbAux.Columns.Add("VENDEDOR");
            tbAux.Columns.Add("_ORDEMLINHA");
            tbAux.Columns.Add("EMPRESA");
            tbAux.Columns.Add("REVENDA");
            tbAux.Columns.Add("TIPO_VENDA");
            tbAux.Columns.Add("TIPO_TRANSACAO");
            // The whole text runs as one query, and the result set is then copied row by row.
            DataSet dsAux = Conexao.GetInstance().GetData(SQL);

            foreach (DataRow row in dsAux.Tables[0].Rows)
            {

                DataRow linha = tbAux.NewRow();
                linha["DES_FAMILIA"] = row["DES_FAMILIA"];
                linha["DES_MODELO"] = row["DES_MODELO"];
                // TIPO_VENDA is the first ten characters of the model text, trimmed. With
                // VendaDireta set, these hold the prefix and give 'V.NORMAL', 'V.DIRETA' or
                // 'V.FROTISTA'. Without it, they are simply the start of the model name.
                linha["TIPO_VENDA"] = CNPUtils.Copy(row["DES_MODELO"].ToString(), 0, 10).Trim();
                linha["CHASSI"] = row["CHASSI"];
                linha["VENDEDOR"] = row["VENDEDOR"];
                linha["NOME_VENDEDOR"] = row["NOME_VENDEDOR"];
                linha["NOME_CLIENTE"] = row["NOME_CLIENTE"];
                linha["CLIENTE_CPF_CNPJ"] = row["CLIENTE_CPF_CNPJ"];
                linha["CIDADE"] = row["CIDADE"];
                linha["TIPO_TRANSACAO"] = row["TIPO_TRANSACAO"];
                // NUMERO_NOTA_NFSAIDA is filled from the movement's invoice number and DTA_VENDA
                // from the movement date, not from the vehicle columns of the same names.
                linha["NUMERO_NOTA_NFSAIDA"] = row["NUMERO_NOTA_FISCAL"];
                linha["DTA_VENDA"] = row["DTA_ENTRADA_SAIDA"];

                int inverte;
                // Rows with TIPO 'E' are negated so a return shows as negative amounts, as in the
                // summary: a returned sale of 50000 becomes -50000. Every other row keeps its
                // sign.
                if (row["TIPO"].ToString() == "E")
                {
                    inverte = -1;
                }
                else
                {
                    inverte = 1;
                }
                linha["NUMERO_NOTA_NFENTRADA"] = row["NUMERO_NOTA_NFENTRADA"];
                linha["DTA_ENTRADA"] = row["DTA_ENTRADA"];
                linha["VALOR_VENDA"] = StringExtensionMethods.ToFloat(row["VALOR_VENDA"].ToString()) * inverte;
                linha["VALOR_CUSTO_CONTABIL"] = StringExtensionMethods.ToFloat(row["VALOR_CUSTO_CONTABIL"].ToString()) * inverte;
                linha["VALOR_CUSTO_PRES"] = StringExtensionMethods.ToFloat(row["VALOR_CUSTO_PRES"].ToString()) * inverte;
                linha["VALOR_CUSTO_HIST"] = StringExtensionMethods.ToFloat(row["VALOR_CUSTO_HIST"].ToString()) * inverte;

                linha["DEPARTAMENTO"] = row["DEPARTAMENTO"];
                linha["VEICULO"] = row["VEICULO"];
                linha["EMPRESA"] = row["EMPRESA"];
                linha["REVENDA"] = row["REVENDA"];
                linha["NOVO_USADO"] = row["NOVO_USADO"];
                linha["SITUACAO"] = row["SITUACAO"];
                linha["TIPO_MOV"] = row["TIPO_MOV"];

                linha["PROPOSTA"] = row["PROPOSTA"];
                linha["NEGOCIACAO"] = row["NEGOCIACAO"];

                // Present sale value falls back to the plain sale value when VAL_PRESENTE_VENDA is
                // zero or less, and either way it carries the row's sign.
                if (StringExtensionMethods.ToFloat(row["VAL_PRESENTE_VENDA"].ToString()) > 0)
                {
                    linha["VALOR_VENDA_PRES"] = StringExtensionMethods.ToFloat(row["VAL_PRESENTE_VENDA"].ToString()) * inverte;
                }
                else
                {
                    linha["VALOR_VENDA_PRES"] = StringExtensionMethods.ToFloat(row["VALOR_VENDA"].ToString()) * inverte;
                }

                // Gross profit is the signed present sale minus the signed accounting cost, so
                // 100000 and 92000 give 8000. The percentage divides by present sale value and is
                // computed only when the signed sale value is positive, so returns show 0 percent.
                // In the example, 8000 over 100000 gives 8.
                linha["VALOR_RENT_BRUTA"] = StringExtensionMethods.ToFloat(linha["VALOR_VENDA_PRES"].ToString()) - StringExtensionMethods.ToFloat(row["VALOR_CUSTO_CONTABIL"].ToString()) * inverte;
                if (StringExtensionMethods.ToFloat(linha["VALOR_VENDA"].ToString()) > 0)
                {
                    linha["PER_RENTABILIDADE_BRUTA"] = StringExtensionMethods.ToFloat(linha["VALOR_RENT_BRUTA"].ToString()) / StringExtensionMethods.ToFloat(linha["VALOR_VENDA_PRES"].ToString()) * 100;
                }
                else
                {
                    linha["PER_RENTABILIDADE_BRUTA"] = 0;
                }

                // Present profit subtracts present cost from present sale. Its percentage needs a
                // positive present sale value and is 0 otherwise.
                linha["VALOR_RENT_PRES"] = StringExtensionMethods.ToFloat(linha["VALOR_VENDA_PRES"].ToString()) - StringExtensionMethods.ToFloat(linha["VALOR_CUSTO_PRES"].ToString());
                if (StringExtensionMethods.ToFloat(linha["VALOR_VENDA_PRES"].ToString()) > 0)
                {
                    linha["PER_RENTABILIDADE_PRES"] = StringExtensionMethods.ToFloat(linha["VALOR_RENT_PRES"].ToString()) / StringExtensionMethods.ToFloat(linha["VALOR_VENDA_PRES"].ToString()) * 100;
                }
                else
                {
                    linha["PER_RENTABILIDADE_PRES"] = 0;
                }

                // Historic profit subtracts historic cost from the plain sale value and divides by
                // that value when it is positive. For example, sale 100000 and historic cost 95000
                // give 5000 and 5 percent.
                linha["VALOR_RENT_HIST"] = StringExtensionMethods.ToFloat(linha["VALOR_VENDA"].ToString()) - StringExtensionMethods.ToFloat(linha["VALOR_CUSTO_HIST"].ToString());
                if (StringExtensionMethods.ToFloat(linha["VALOR_VENDA"].ToString()) > 0)
                {
                    linha["PER_RENTABILIDADE_HIST"] = StringExtensionMethods.ToFloat(linha["VALOR_RENT_HIST"].ToString()) / StringExtensionMethods.ToFloat(linha["VALOR_VENDA"].ToString()) * 100;
                }
                else
                {
                    linha["PER_RENTABILIDADE_HIST"] = 0;
                }

                tbAux.Rows.Add(linha);
            }


            return tbAux;
        }

        /// <summary>
        /// Turns a comma-separated list into the body of a SQL IN clause. Each item is trimmed.
        /// Plain numbers stay bare, and everything else is quoted with inner quotes doubled, so 10,
        /// 'A', O'K becomes 10,'A','O''K'. A null or empty argument comes back unchanged.
        /// </summary>
        private static String MontaListaIn(String lista)
        {
            if (string.IsNullOrEmpty(lista))
                return lista;

            string[] itens = lista.Split(',');
            for (int i = 0; i < itens.Length; i++)
            {
                string item = itens[i].Trim();
                // An item counts as a number when it parses with invariant culture, allowing only
                // a leading sign and a decimal point. So -3 and 1.5 stay bare, while 1e5 is
                // quoted. A comma always separates items, so 1,5 becomes the two numbers 1 and 5.
                if (decimal.TryParse(item, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out _))
                {
                    itens[i] = item;
                    continue;
                }
                // An item already wrapped in single quotes is unwrapped and its doubled quotes
                // undone before requoting. Passing 'O''K' therefore gives the same 'O''K' as
                // passing O'K, and running a list through twice leaves it unchanged.
                if (item.Length >= 2 && item.StartsWith("'") && item.EndsWith("'"))
                    item = item.Substring(1, item.Length - 2).Replace("''", "'");
                itens[i] = "'" + item.Replace("'", "''") + "'";
            }
            return string.Join(",", itens);
        }
    }
}
