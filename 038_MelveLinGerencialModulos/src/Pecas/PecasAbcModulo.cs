/*
 * Builds an ABC classification report for stock parts that compares a selected period with an
 * earlier one. GetSelRegistro feeds a multi-select list of class letters, and the chosen letters
 * can reach ConsultaPecasAbcMesEAnoAtual as the comma-separated classificacao filter. That method
 * runs five queries in order: a parameter lookup, the selected-period stock, the earlier-period
 * stock, then invoiced movements for each period. Each query is SQL text with branches for
 * database dialect, valuation mode, live versus historical month, and per-class versus per-item
 * grouping. Movement rows are merged into the two stock lists, and running totals built along the
 * way yield shares, turnover and days of supply.
 */
using MelveLin.DTO.Models.Gerencial;
using MelveLin.DTO.Models.Gerencial.Pecas;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Geral;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace MelveLin.Gerencial.Modulos.Pecas
{
    /// <summary>
    /// Holds no fields, and every query goes through Conexao.GetInstance(), so calls do not share
    /// state inside this class.
    /// </summary>
    public class PecasAbcModulo
    {
        /// <summary>
        /// Configures the selection source for the class picker, then runs it with execute() before
        /// returning it, so the caller receives an object that has already been loaded.
        /// </summary>
        public SelRegistro GetSelRegistro(BuscaSelRegistro filtro)
        {
            SelRegistro retorno = new SelRegistro();
            // Keys are text letters, and the comma set as record separator matches the separator
            // ListaClassificacao splits on when the chosen letters come back as a filter.
            retorno.fChaveTipoString = true;
            retorno.fCampoChave = "Class";
            retorno.fSeparadorRegistro = ",";
            retorno.Colunas = new string[] { "Class" };
            // The letters A, B, C, D and N are constants, and GER_EMPRESA serves only as a FROM
            // source. The list therefore appears only when a row with EMPRESA = 1 exists, and
            // UNION collapses any duplicates that several such rows would produce. The varchar(1)
            // cast gives every branch the same column type.
            retorno.fCommandText = $@"
                                          select cast('A' as varchar(1)) Class
                                            from GER_EMPRESA  
                                            where EMPRESA = 1 
                                            union 
                                            select cast('B' as varchar(1)) Class 
                                            from GER_EMPRESA  
                                            where EMPRESA = 1 
                                            union 
                                            select cast('C' as varchar(1)) Class 
                                            from GER_EMPRESA  
                                            where EMPRESA = 1 
                                            union 
                                            select cast('D' as varchar(1)) Class 
                                            from GER_EMPRESA  
                                            where EMPRESA = 1 
                                            union 
                                            select cast('N' as varchar(1)) Class 
                                            from GER_EMPRESA  
                                            where EMPRESA = 1
                                        ";
            retorno.fIndice = 0;
            retorno.fMultiplaEscolha = true;
            // Passes the caller's current selection through unchanged, so the picker is configured
            // with the letters already chosen.
            retorno.fSelecionados = filtro.Selecionados;
            retorno.execute();
            return retorno;
        }

        /// <summary>
        /// Item1 holds the selected period and Item2 the earlier one, each as one entry per class
        /// or, with consultaAnalitica, per class and published item. dataInicio picks the month for
        /// both stock and demand-history lookups, while dataInicio and dataFim bound the movement
        /// and substitution windows. A null filtroPecas falls back to defaults, and mock only
        /// guarantees that neither list is empty.
        /// </summary>
        public Tuple<IEnumerable<PecasAbcAtualModel>, IEnumerable<PecasAbcAnteriorModel>> ConsultaPecasAbcMesEAnoAtual(GerencialConsultaModel filtro, FiltroPecasAbc filtroPecas, bool mock = false)
        {
            // An empresa/revenda restriction is added below only for a non-null, non-empty value.
            // Without one, the stock and movement queries span every company and reseller the
            // tables hold.
            string empresaRevenda = filtro.empresaRevenda;
            bool empresaRevendaBranco = empresaRevenda == string.Empty;
            string sql;
            // Running totals: estoque and quantidadeAtual come from the selected-period stock
            // rows, the MA stock pair from the earlier stock rows, and the vendas/compras totals
            // from the two movement merges. All of them feed the percentage step at the end.
            double totalQuantidade = 0;
            double totalEstoque = 0;
            double totalQuantidadeAtual = 0;
            double totalEstoqueMA = 0;
            double totalQuantidadeMA = 0;
            double totalVendasQtd = 0;
            double totalVendasVal = 0;
            double totalComprasQtd = 0;
            double totalComprasVal = 0;
            double totalVendasValMA = 0;
            double totalComprasValMA = 0;

            // Replaces a missing filter so later property reads need no null checks. The defaults
            // are whatever FiltroPecasAbc initializes.
            if (filtroPecas == null) filtroPecas = new FiltroPecasAbc();



            // Reads the configured sales transaction code for the chosen empresa/revenda. This
            // restriction is built by GeralUtils and applied even when empresaRevenda is empty,
            // unlike the CNPUtils restrictions used elsewhere.
            sql = $@" SELECT TRANSACOES_VENDA_PECAS 
                                      FROM EIS_PARAMETRO where ({GeralUtils.SQLEmpresaRevenda(filtro.empresaRevenda, "EMPRESA", "REVENDA")})";
            var fatores = Conexao.GetInstance().GetData(sql);
            // Only the first row is read, so the parameter query must return at least one row or
            // the Rows[0] indexer throws. The value is used later as a transaction code in an IN
            // list whenever it exceeds 1.
            double transacoesVendaPecas = fatores.Tables[0].Rows[0]["TRANSACOES_VENDA_PECAS"].ToString().ToDouble();

            // The month and year of dataInicio, compared with the system clock, choose the source.
            // A dataInicio in the current calendar month reads live figures from PEC_ITEM_REVENDA,
            // while any other month reads the stored monthly snapshot in PEC_ESTOQUEINICIAL and
            // PEC_DEMANDA_HISTORICA.
            if (filtro.dataInicio.Month == System.DateTime.Now.Month && filtro.dataInicio.Year == System.DateTime.Now.Year)
            {
                // In the default valuation, VALOR_ESTOQUE sums the stored stock value, QUANTIDADE
                // counts item rows per group, and SALDO_INICIAL sums the accounting quantity.
                // SALDO_INICIAL is later used as the stock part of the turnover denominator.
                sql = @"
                        select sum(PIR.VAL_ESTOQUE) VALOR_ESTOQUE,
                                count(PIR.ITEM_ESTOQUE) QUANTIDADE,
                                sum(PIR.QTD_CONTABIL) SALDO_INICIAL,
                                PIR.CLASS_ABC
                        ";

                // In analytic mode the published item code becomes an output and grouping column.
                // Otherwise an empty placeholder keeps the ITEM_ESTOQUE_PUB column present,
                // because the row readers below always read it.
                if (filtroPecas.consultaAnalitica)
                {
                    sql += " ,PIE.ITEM_ESTOQUE_PUB ITEM_ESTOQUE_PUB ";
                }
                else
                {
                    sql += " , cast('' as varchar(1)) ITEM_ESTOQUE_PUB  ";
                }

                sql += @"
                    from PEC_ITEM_REVENDA PIR
                    inner join PEC_ITEM_ESTOQUE PIE on (PIE.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE and PIE.EMPRESA = PIR.EMPRESA)
                    ";
                // Valuation 1 discards the select built so far and rebuilds it with replacement
                // cost times QTD_CONTABIL. The numeric(17,2) cast applies to each product before
                // summing. Only the cost call differs by dialect: Oracle goes through DUAL, SQL
                // Server uses dbo, and other engines read CUSTO_REPOSICAO from a table-valued
                // CUSTO_REPOS.
                if (filtroPecas.ValorizadoPor == 1)
                {
                    if (Conexao.GetInstance().BancoDeDados == "ORACLE")
                    {
                        sql = @"
                              select sum(cast(((SELECT CUSTO_REPOS(PIR.EMPRESA,
                              PIR.REVENDA, PIR.ITEM_ESTOQUE) FROM DUAL) * PIR.QTD_CONTABIL) as numeric(17,2))) VALOR_ESTOQUE,
                              count(PIR.ITEM_ESTOQUE) QUANTIDADE,
                              sum(PIR.QTD_CONTABIL) SALDO_INICIAL,
                              PIR.CLASS_ABC
                            ";
                        if (filtroPecas.consultaAnalitica)
                        {
                            sql += " ,PIE.ITEM_ESTOQUE_PUB ITEM_ESTOQUE_PUB ";
                        }
                        else
                        {
                            sql += " , cast('' as varchar(1)) ITEM_ESTOQUE_PUB  ";
                        }
                        sql += @" from PEC_ITEM_REVENDA PIR 
                               inner join PEC_ITEM_ESTOQUE PIE on (PIE.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE and PIE.EMPRESA = PIR.EMPRESA)
                            ";
                    }
                    else
                    {
                        // For engines other than Oracle, only the VALOR_ESTOQUE expression is
                        // dialect-specific. The shared count, sum and class columns are appended
                        // afterwards.
                        if (Conexao.GetInstance().BancoDeDados == "SQLSERVER")
                        {
                            sql = @"
                                select sum(cast((dbo.CUSTO_REPOS(PIR.EMPRESA,
                                PIR.REVENDA,
                                PIR.ITEM_ESTOQUE) *
                                PIR.QTD_CONTABIL) as numeric(17, 2))) VALOR_ESTOQUE,
                            ";
                        }
                        else
                        {
                            sql = @"
                                select sum(cast(((SELECT CUSTO_REPOSICAO FROM CUSTO_REPOS(PIR.EMPRESA,
                                    PIR.REVENDA,PIR.ITEM_ESTOQUE)) * PIR.QTD_CONTABIL) as numeric(17,2))) VALOR_ESTOQUE,
                                ";
                        }

                        sql += @"
                                count(PIR.ITEM_ESTOQUE) QUANTIDADE,
                                sum(PIR.QTD_CONTABIL) SALDO_INICIAL,
                                PIR.CLASS_ABC
                            ";

                        if (filtroPecas.consultaAnalitica)
                        {
                            sql += " ,PIE.ITEM_ESTOQUE_PUB ITEM_ESTOQUE_PUB ";
                        }
                        else
                        {
                            // This branch emits an uncast empty literal as the placeholder,
                            // whereas the other branches cast it to varchar(1).
                            sql += " , '' ITEM_ESTOQUE_PUB ";
                        }

                        sql += @"    from PEC_ITEM_REVENDA PIR 
                               inner join PEC_ITEM_ESTOQUE PIE on (PIE.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE and PIE.EMPRESA = PIR.EMPRESA)
                        ";
                    }
                }
                // In the live branch, this is the first step that can open a WHERE clause,
                // filtering on the PIR company and reseller columns.
                if (!string.IsNullOrEmpty(empresaRevenda) && !empresaRevendaBranco)
                {
                    sql += " where (  " + CNPUtils.SQLEmpresaRevendaCNPUtils(empresaRevenda, "PIR.EMPRESA", "PIR.REVENDA") + "  )";
                }
                if (filtroPecas.ignorarItensComVendaContabilIgualAZero)
                {
                    // Detects whether the empresa/revenda step already opened the clause, and
                    // chooses between "and" and "where" accordingly. None of the select and join
                    // text above contains a lowercase "where", so only that step can match.
                    if (sql.IndexOf("where") > 0)
                    {
                        // Keeps items whose accounting quantity or stock value is positive. Items
                        // where both are zero or negative drop out.
                        sql += " and (PIR.QTD_CONTABIL > 0 or PIR.VAL_ESTOQUE > 0) ";
                    }
                    else
                    {
                        sql += " where (PIR.QTD_CONTABIL > 0 or PIR.VAL_ESTOQUE > 0) ";
                    }
                }

                // Drops items that have a substitution record with SITUACAO 'S' and a change date
                // in the half-open window from dataInicio (inclusive) to dataFim (exclusive). The
                // fragment starts with "and", so a WHERE must already be open from one of the two
                // previous steps.
                sql += $@"
                      and NOT EXISTS
                      (SELECT BS.ITEM_ESTOQUE FROM PEC_ITEM_SUBSTITUIDO BS
                            WHERE BS.EMPRESA = PIR.EMPRESA
                            AND BS.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE
                            AND BS.SITUACAO = 'S'
                            AND BS.DTA_ALTERACAO >= {CNPUtils.DataPSql(filtro.dataInicio, Conexao.BancoDados())}";

                sql += $@" AND BS.DTA_ALTERACAO < {CNPUtils.DataPSql(filtro.dataFim, Conexao.BancoDados())}) ";

                if (!string.IsNullOrEmpty(filtroPecas.classificacao))
                {
                    // Turns the picker text into an IN list; for example, "A,B" becomes
                    // PIR.CLASS_ABC in ( 'A','B' ).
                    sql += $@" and PIR.CLASS_ABC in ( {ListaClassificacao(filtroPecas.classificacao)} ) ";
                }

                // Leaves out every item with a TIPO_INDUSTRIALIZACAO value. The same exclusion
                // appears in all four report queries.
                sql += $@" and PIE.TIPO_INDUSTRIALIZACAO is null ";

                // Analytic grouping yields one row per class and published item, and the movement
                // merges later match on that item code. Synthetic grouping yields one row per
                // class.
                if (filtroPecas.consultaAnalitica)
                {
                    sql += $@"
                        group by PIR.CLASS_ABC, PIE.ITEM_ESTOQUE_PUB
                        order by PIR.CLASS_ABC
                        ";
                }
                else
                {
                    sql += $@"
                        group by PIR.CLASS_ABC
                        order by PIR.CLASS_ABC
                        ";
                }
            }
            else
            {
                // The historical branch always values stock with the stored VAL_ESTOQUE, because
                // ValorizadoPor is not consulted here. It takes the class from the demand history
                // of the selected month rather than from the current PIR class.
                sql = @"
                         select sum(PEI.VAL_ESTOQUE) VALOR_ESTOQUE,
                            count(PEI.ITEM_ESTOQUE) QUANTIDADE,
                            sum(PEI.QTD_CONTABIL) SALDO_INICIAL,
                            PDH.CLASS_ABC
                        ";
                if (filtroPecas.consultaAnalitica)
                {
                    sql += " ,PIE.ITEM_ESTOQUE_PUB ITEM_ESTOQUE_PUB ";
                }
                else
                {
                    sql += " , cast('' as varchar(1)) ITEM_ESTOQUE_PUB ";
                }

                // Comma joins put their conditions in a WHERE that is always present, so every
                // later fragment here can start with "and".
                sql += $@"
                          FROM PEC_ESTOQUEINICIAL PEI, PEC_DEMANDA_HISTORICA PDH, PEC_ITEM_ESTOQUE PIE 
                         WHERE PDH.EMPRESA = PEI.EMPRESA 
                           AND PDH.REVENDA = PEI.REVENDA 
                           AND PDH.ITEM_ESTOQUE = PEI.ITEM_ESTOQUE 
                           and PIE.ITEM_ESTOQUE = PEI.ITEM_ESTOQUE
                           and PIE.EMPRESA = PEI.EMPRESA
                         ";

                // The demand history is read at dataInicio's month, while the stock snapshot is
                // read one month later. The opening stock of the next month stands for the closing
                // stock of the selected month. For example, a dataInicio in December of year Y
                // gives PDH Y/12 and PEI Y+1/1, because AddMonths rolls the year over.
                sql += $@" AND PDH.ANO = " + filtro.dataInicio.Year.ToString();
                sql += $@" AND PDH.MES = " + filtro.dataInicio.Month.ToString();
                sql += $@" AND PEI.ANO = " + filtro.dataInicio.AddMonths(1).Year.ToString();
                sql += $@" AND PEI.MES = " + filtro.dataInicio.AddMonths(1).Month.ToString();
                if (!string.IsNullOrEmpty(empresaRevenda) && !empresaRevendaBranco)
                {
                    sql += @" and (" + CNPUtils.SQLEmpresaRevendaCNPUtils(empresaRevenda, "PEI.EMPRESA", "PEI.REVENDA") + ") ";
                }

                if (filtroPecas.ignorarItensComVendaContabilIgualAZero)
                {
                    // This uses the same zero-stock exclusion as the live branch, but on the
                    // snapshot columns. No where-check is needed because the clause is already
                    // open.
                    sql += " and (PEI.QTD_CONTABIL > 0 or PEI.VAL_ESTOQUE > 0) ";
                }

                // Applies the same substitution exclusion as the live branch, correlated to the
                // snapshot item instead.
                sql += $@"
                        and NOT EXISTS
                        (SELECT BS.ITEM_ESTOQUE FROM PEC_ITEM_SUBSTITUIDO BS
                            WHERE BS.EMPRESA = PEI.EMPRESA
                                AND BS.ITEM_ESTOQUE = PEI.ITEM_ESTOQUE
                                AND BS.SITUACAO = 'S'
                                AND BS.DTA_ALTERACAO >= {CNPUtils.DataPSql(filtro.dataInicio, Conexao.BancoDados())}";
                sql += $@" AND BS.DTA_ALTERACAO < {CNPUtils.DataPSql(filtro.dataFim, Conexao.BancoDados())} )";

                if (!string.IsNullOrEmpty(filtroPecas.classificacao))
                {
                    sql += $@" and PDH.CLASS_ABC in (  {ListaClassificacao(filtroPecas.classificacao)} ) ";

                }

                sql += $@" and PIE.TIPO_INDUSTRIALIZACAO is null ";

                if (filtroPecas.consultaAnalitica)
                {
                    sql += $@"
                            group by PDH.CLASS_ABC, PIE.ITEM_ESTOQUE_PUB
                            order by PDH.CLASS_ABC 
                            ";
                }
                else
                {
                    sql += $@"
                            group by PDH.CLASS_ABC
                            order by PDH.CLASS_ABC
                            ";
                }
            }

            // Runs the selected-period stock query, which returns one row per group.
            var estqPs = Conexao.GetInstance().GetData(sql);

            List<PecasAbcAtualModel> atual = new List<PecasAbcAtualModel>();
            foreach (DataRow r in estqPs.Tables[0].Rows)
            {
                // giroEstoque temporarily holds the summed SALDO_INICIAL quantity. The turnover
                // step later overwrites it with a ratio.
                atual.Add(new PecasAbcAtualModel()
                {
                    ordemLinha = "",
                    class_abc = r["CLASS_ABC"].ToString(),
                    estoque = r["VALOR_ESTOQUE"].ToString().ToDouble(),
                    quantidade = r["QUANTIDADE"].ToString().ToDouble(),
                    giroEstoque = r["SALDO_INICIAL"].ToString().ToDouble(),
                    itemEstoquePub = r["ITEM_ESTOQUE_PUB"].ToString()
                });
                totalQuantidade += r["SALDO_INICIAL"].ToString().ToDouble();
                // totalEstoque and totalQuantidadeAtual are the denominators for estoquePer and
                // quantidadePer.
                totalEstoque += r["VALOR_ESTOQUE"].ToString().ToDouble();
                totalQuantidadeAtual += r["QUANTIDADE"].ToString().ToDouble();
            }

            // dtaIni is PrimeiroDia applied to the date five days before dataInicio, and dtaFim is
            // UltimoDia of dtaIni. Only a dataInicio within the first five days of a month steps
            // back into the previous month. For example, 3 March minus five days is 26 February,
            // while 20 March minus five days is still 15 March.
            DateTime dtaIni = filtro.dataInicio.AddDays(-5).PrimeiroDia(), dtaFim = dtaIni.UltimoDia();

            // The earlier-period stock query honours valuation even for historical months. Zero
            // uses the stored value, and any other number, not only 1, uses replacement cost times
            // QTD_CONTABIL.
            if (filtroPecas.ValorizadoPor == 0)
            {
                sql = " SELECT SUM(PEI.VAL_ESTOQUE) VALOR_ESTOQUE,  ";
            }
            else
            {
                if (Conexao.GetInstance().BancoDeDados == "ORACLE")
                {
                    sql = @"
                            select sum(cast(((SELECT CUSTO_REPOS(PEI.EMPRESA,
                                PEI.REVENDA,PEI.ITEM_ESTOQUE) FROM DUAL) * PEI.QTD_CONTABIL) as numeric(17,2))) VALOR_ESTOQUE,
                        ";
                }
                else if (Conexao.GetInstance().BancoDeDados == "SQLSERVER")
                {
                    sql = @"
                              select sum(cast((dbo.CUSTO_REPOS(PEI.EMPRESA, 
                               PEI.REVENDA, 
                               PEI.ITEM_ESTOQUE) *  
                               PEI.QTD_CONTABIL) as numeric(17, 2))) VALOR_ESTOQUE, 
                            ";
                }
                else
                {
                    sql = @"
                            select sum(cast(((SELECT CUSTO_REPOSICAO FROM CUSTO_REPOS(PEI.EMPRESA,
                                PEI.REVENDA,PEI.ITEM_ESTOQUE)) * PEI.QTD_CONTABIL) as numeric(17,2))) VALOR_ESTOQUE,
                            ";
                }
            }
            // There is no SALDO_INICIAL column here, because turnover is computed only for the
            // selected period.
            sql += $@" COUNT(PEI.ITEM_ESTOQUE) QUANTIDADE, 
                           PDH.CLASS_ABC
                    ";
            if (filtroPecas.consultaAnalitica)
            {
                sql += " ,PIE.ITEM_ESTOQUE_PUB ITEM_ESTOQUE_PUB ";
            }
            else
            {
                sql += " , cast('' as varchar(1)) ITEM_ESTOQUE_PUB  ";
            }

            sql += $@"
                    FROM PEC_ESTOQUEINICIAL PEI, PEC_DEMANDA_HISTORICA PDH, PEC_ITEM_ESTOQUE PIE 
                       WHERE PDH.EMPRESA = PEI.EMPRESA 
                         AND PDH.REVENDA = PEI.REVENDA 
                         AND PDH.ITEM_ESTOQUE = PEI.ITEM_ESTOQUE 
                         and PIE.ITEM_ESTOQUE = PEI.ITEM_ESTOQUE
                         and PIE.EMPRESA = PEI.EMPRESA
                    ";

            sql += $@"
                        and NOT EXISTS
                        (SELECT BS.ITEM_ESTOQUE FROM PEC_ITEM_SUBSTITUIDO BS
                          WHERE BS.EMPRESA = PEI.EMPRESA
                            AND BS.ITEM_ESTOQUE = PEI.ITEM_ESTOQUE
                            AND BS.SITUACAO = 'S'";

            // The substitution window still uses the selected period's dataInicio and dataFim, not
            // dtaIni and dtaFim.
            sql += $@" AND BS.DTA_ALTERACAO >= {CNPUtils.DataPSql(filtro.dataInicio, Conexao.BancoDados())} ";

            sql += $@" AND BS.DTA_ALTERACAO < {CNPUtils.DataPSql(filtro.dataFim, Conexao.BancoDados())} ) ";

            // With the same-items option, this query reuses the selected period's month pair: PDH
            // at dataInicio and PEI one month later. Otherwise PDH is read at dtaIni's month and
            // PEI at dataInicio's month, so the opening stock of the selected month stands for the
            // earlier month's close. For example, a dataInicio of 3 March gives PDH February and
            // PEI March.
            if (filtroPecas.utilizarMesmosItensNaCompararacaoMesAnterior)
            {
                sql += $@" AND PDH.ANO = " + filtro.dataInicio.Year.ToString();
                sql += $@" AND PDH.MES = " + filtro.dataInicio.Month.ToString();
                sql += $@" AND PEI.ANO = " + filtro.dataInicio.AddMonths(1).Year.ToString();
                sql += $@" AND PEI.MES = " + filtro.dataInicio.AddMonths(1).Month.ToString();
            }
            else
            {
                //mes anterior
                sql += $@" AND PDH.ANO = " + dtaIni.Year.ToString();
                sql += $@" AND PDH.MES = " + dtaIni.Month.ToString();
                sql += $@" AND PEI.ANO = " + filtro.dataInicio.Year.ToString();
                sql += $@" AND PEI.MES = " + filtro.dataInicio.Month.ToString();
            }

            // Restricts to the chosen empresa/revenda on the snapshot columns, only when a value
            // was given.
            if (!string.IsNullOrEmpty(empresaRevenda) && !empresaRevendaBranco)
            {
                sql += @" and ( " + CNPUtils.SQLEmpresaRevendaCNPUtils(empresaRevenda, "PEI.EMPRESA", "PEI.REVENDA") + " ) ";
            }
            if (filtroPecas.ignorarItensComVendaContabilIgualAZero)
            {
                sql += " and (PEI.QTD_CONTABIL > 0 or PEI.VAL_ESTOQUE > 0) ";
            }

            if (!string.IsNullOrEmpty(filtroPecas.classificacao))
            {
                sql += $@" and PDH.CLASS_ABC in ( {ListaClassificacao(filtroPecas.classificacao)} ) ";
            }


            sql += $@" and PIE.TIPO_INDUSTRIALIZACAO is null ";

            if (filtroPecas.consultaAnalitica)
            {
                sql += $@"
                          GROUP BY PDH.CLASS_ABC, PIE.ITEM_ESTOQUE_PUB
                          ORDER BY PDH.CLASS_ABC 
                        ";
            }
            else
            {
                sql += $@"
                          GROUP BY PDH.CLASS_ABC
                          ORDER BY PDH.CLASS_ABC 
                        ";
            }

            // Runs the earlier-period stock query.
            var estqMa = Conexao.GetInstance().GetData(sql);

            List<PecasAbcAnteriorModel> anterior = new List<PecasAbcAnteriorModel>();
            foreach (DataRow r in estqMa.Tables[0].Rows)
            {
                // quantidadeMA is rounded to two decimals, and the total adds the same rounded
                // value, so quantidadePerMa is computed from the numbers that are stored.
                anterior.Add(new PecasAbcAnteriorModel()
                {
                    ordemLinha = "",
                    class_abc = r["CLASS_ABC"].ToString(),
                    estoqueMA = r["VALOR_ESTOQUE"].ToString().ToDouble(),
                    quantidadeMA = Math.Round(r["QUANTIDADE"].ToString().ToDouble(), 2),
                    itemEstoquePub = r["ITEM_ESTOQUE_PUB"].ToString()
                });
                totalEstoqueMA += r["VALOR_ESTOQUE"].ToString().ToDouble();
                totalQuantidadeMA += Math.Round(r["QUANTIDADE"].ToString().ToDouble(), 2);
            }


            // The selected-period movement query uses the same live-versus-history test as the
            // stock query. Live months classify by the current PIR class, and other months by PDH
            // for dataInicio's month.
            if (filtro.dataInicio.Month == System.DateTime.Now.Month && filtro.dataInicio.Year == System.DateTime.Now.Year)
            {
                if (filtroPecas.ValorizadoPor == 0)
                {
                    // In the default valuation, the movement value is the summed VAL_CUSTO_MEDIO
                    // of the invoice items.
                    sql = " select sum(FMI.VAL_CUSTO_MEDIO) VALOR_ESTOQUE, ";
                }
                else
                {
                    // For other valuations in the live branch, the value is replacement cost times
                    // PIR.QTD_CONTABIL, with the same dialect split as the stock queries.
                    if (Conexao.GetInstance().BancoDeDados == "ORACLE")
                    {
                        sql = @" select sum(cast(((SELECT CUSTO_REPOS(PIR.EMPRESA, 
                                    PIR.REVENDA,PIR.ITEM_ESTOQUE) FROM DUAL) * PIR.QTD_CONTABIL) as numeric(17,2))) VALOR_ESTOQUE,
                                 ";
                    }
                    else if (Conexao.GetInstance().BancoDeDados == "SQLSERVER")
                    {
                        sql = @"
                                select sum(cast((dbo.CUSTO_REPOS(PIR.EMPRESA, 
                                  PIR.REVENDA, 
                                  PIR.ITEM_ESTOQUE) *  
                                 PIR.QTD_CONTABIL) as numeric(17, 2))) VALOR_ESTOQUE, 
                            ";
                    }
                    else
                    {
                        sql = @"
                                select sum(cast(((SELECT CUSTO_REPOSICAO FROM CUSTO_REPOS(PIR.EMPRESA,
                                PIR.REVENDA,PIR.ITEM_ESTOQUE)) * PIR.QTD_CONTABIL) as numeric(17,2))) VALOR_ESTOQUE,
                            ";
                    }
                }
                // Grouping also by TT.TIPO and SUBTIPO_TRANSACAO splits each class into direction
                // and subtype rows. The merge loop uses these two columns to decide which field
                // receives the values.
                sql += @"
                        sum(FMI.QUANTIDADE) QUANTIDADE,
                        PIR.CLASS_ABC,
                        TT.TIPO, tt.SUBTIPO_TRANSACAO
                        ";

                if (filtroPecas.consultaAnalitica)
                {
                    sql += " ,PIE.ITEM_ESTOQUE_PUB ITEM_ESTOQUE_PUB ";
                }
                else
                {
                    sql += " , cast('' as varchar(1)) ITEM_ESTOQUE_PUB ";
                }

                // Invoice items join their header on the full key of company, reseller, number,
                // series, transaction type and counter. Only headers with STATUS 'F' are counted.
                sql += @"
                         from   FAT_MOVIMENTO_ITEM FMI,
                                FAT_MOVIMENTO_CAPA FMC,
                                PEC_ITEM_REVENDA   PIR,
                                FAT_TIPO_TRANSACAO TT,
                                PEC_ITEM_ESTOQUE PIE
                         where FMC.EMPRESA = FMI.EMPRESA
                            and FMC.REVENDA = FMI.REVENDA
                            and FMC.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL
                            and FMC.SERIE_NOTA_FISCAL  = FMI.SERIE_NOTA_FISCAL
                            and FMC.TIPO_TRANSACAO     = FMI.TIPO_TRANSACAO
                            and FMC.CONTADOR           = FMI.CONTADOR
                            and FMI.EMPRESA        = PIR.EMPRESA
                            and FMI.REVENDA        = PIR.REVENDA
                            and FMI.ITEM_ESTOQUE   = PIR.ITEM_ESTOQUE
                            and FMC.TIPO_TRANSACAO = TT.TIPO_TRANSACAO
                            and FMC.STATUS  = 'F'
                            and PIE.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE
                            and PIE.EMPRESA = PIR.EMPRESA
                        ";
                if (!string.IsNullOrEmpty(empresaRevenda) && !empresaRevendaBranco)
                {
                    sql += @" and (" + CNPUtils.SQLEmpresaRevendaCNPUtils(empresaRevenda, "FMC.EMPRESA", "FMC.REVENDA") + ") ";
                }
                // When the parameter exceeds 1, TIPO 'E' rows pass unfiltered, and other rows pass
                // only if their transaction code equals the parameter. A parameter of 0 or 1
                // leaves every transaction type in.
                if (transacoesVendaPecas > 1)
                {
                    sql += @" and ((TT.TIPO = 'E') or (TT.TIPO_TRANSACAO in (" + transacoesVendaPecas + "))) ";
                }
                if (filtroPecas.utilizarMesmosItensNaCompararacaoMesAnterior)
                {
                    sql += @" and TT.SUBTIPO_TRANSACAO IN ('N','T') ";
                }
                else
                {
                    sql += @" and TT.SUBTIPO_TRANSACAO IN ('N','T','I') ";
                }

                sql += $@"
                          and DTA_ENTRADA_SAIDA between ";
                // BETWEEN includes both dataInicio and dataFim. The substitution window, by
                // contrast, excludes dataFim.
                sql += @" " + CNPUtils.DataPSql(filtro.dataInicio, Conexao.GetInstance().BancoDeDados) + " ";
                sql += @" and " + CNPUtils.DataPSql(filtro.dataFim, Conexao.GetInstance().BancoDeDados) + " ";
                if (!string.IsNullOrEmpty(filtroPecas.classificacao))
                {
                    sql += $@" and PIR.CLASS_ABC in ( {ListaClassificacao(filtroPecas.classificacao)} ) ";
                }

                sql += $@" and PIE.TIPO_INDUSTRIALIZACAO is null ";

                if (filtroPecas.consultaAnalitica)
                {
                    sql += $@" group by PIR.CLASS_ABC, TT.TIPO, PIE.ITEM_ESTOQUE_PUB, tt.SUBTIPO_TRANSACAO ";
                }
                else
                {
                    sql += $@" group by PIR.CLASS_ABC, TT.TIPO, tt.SUBTIPO_TRANSACAO ";
                }
            }
            else
            {
                // For historical months, the non-default valuation multiplies replacement cost by
                // the moved FMI.QUANTIDADE.
                if (filtroPecas.ValorizadoPor == 0)
                {
                    sql = " select sum(FMI.VAL_CUSTO_MEDIO) VALOR_ESTOQUE, ";
                }
                else
                {
                    if (Conexao.GetInstance().BancoDeDados == "ORACLE")
                    {
                        sql = @"
                              select sum(cast(((SELECT CUSTO_REPOS(FMI.EMPRESA,
                                FMI.REVENDA,FMI.ITEM_ESTOQUE) FROM DUAL) * FMI.QUANTIDADE) as numeric(17,2))) VALOR_ESTOQUE,
                            ";
                    }
                    else if (Conexao.GetInstance().BancoDeDados == "SQLSERVER")
                    {
                        sql = @"
                                select sum(cast((dbo.CUSTO_REPOS(FMI.EMPRESA,
                                    FMI.REVENDA,
                                    FMI.ITEM_ESTOQUE) *
                                    FMI.QUANTIDADE) as numeric(17, 2))) VALOR_ESTOQUE,
                            ";
                    }
                    else
                    {
                        sql = " select sum(cast(((SELECT CUSTO_REPOSICAO FROM CUSTO_REPOS(FMI.EMPRESA, " +
                           "FMI.REVENDA,FMI.ITEM_ESTOQUE)) * FMI.QUANTIDADE) as numeric(17,2))) VALOR_ESTOQUE,";
                    }
                }
                sql += @"
                            sum(FMI.QUANTIDADE) QUANTIDADE,
                            PDH.CLASS_ABC,
                            TT.TIPO, tt.SUBTIPO_TRANSACAO
                        ";
                if (filtroPecas.consultaAnalitica)
                {
                    sql += " ,PIE.ITEM_ESTOQUE_PUB ITEM_ESTOQUE_PUB ";
                }
                else
                {
                    sql += " , cast('' as varchar(1)) ITEM_ESTOQUE_PUB ";
                }

                // The demand-history year and month are inlined from dataInicio, so movements are
                // classified by the class the item had in that month.
                sql += @"
                        from   FAT_MOVIMENTO_ITEM FMI,
                                FAT_MOVIMENTO_CAPA FMC,  
                    PEC_DEMANDA_HISTORICA PDH, 
                    PEC_ITEM_REVENDA   PIR,  
                    FAT_TIPO_TRANSACAO TT,   
                    PEC_ITEM_ESTOQUE PIE     
             where FMC.EMPRESA = FMI.EMPRESA 
               and FMC.REVENDA = FMI.REVENDA 
               and FMC.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL 
               and FMC.SERIE_NOTA_FISCAL  = FMI.SERIE_NOTA_FISCAL 
               and FMC.TIPO_TRANSACAO     = FMI.TIPO_TRANSACAO 
               and FMC.CONTADOR           = FMI.CONTADOR 
               and PDH.EMPRESA            = FMI.EMPRESA 
               and PDH.REVENDA            = FMI.REVENDA 
               and PDH.ITEM_ESTOQUE       = FMI.ITEM_ESTOQUE 
               and PDH.ANO                = " + filtro.dataInicio.Year.ToString() + @"
               and PDH.MES                = " + filtro.dataInicio.Month.ToString() + @"
               and FMI.EMPRESA            = PIR.EMPRESA 
               and FMI.REVENDA            = PIR.REVENDA 
               and FMI.ITEM_ESTOQUE       = PIR.ITEM_ESTOQUE  
               and FMC.TIPO_TRANSACAO     = TT.TIPO_TRANSACAO 
               and FMC.STATUS             = 'F'
               and PIE.ITEM_ESTOQUE       = PIR.ITEM_ESTOQUE
               and PIE.EMPRESA            = PIR.EMPRESA          
                ";

                if (!string.IsNullOrEmpty(empresaRevenda) && !empresaRevendaBranco)
                {
                    sql += @" and (" + CNPUtils.SQLEmpresaRevendaCNPUtils(empresaRevenda, "FMC.EMPRESA", "FMC.REVENDA") + ") ";
                }
                if (transacoesVendaPecas > 1)
                {
                    sql += @" and ((TT.TIPO = 'E') or (TT.TIPO_TRANSACAO in (" + transacoesVendaPecas + "))) ";
                }
                if (filtroPecas.ignorarItensComVendaContabilIgualAZero)
                {
                    sql += $@" and TT.SUBTIPO_TRANSACAO IN ('N','T') ";
                }
                else
                {
                    sql += $@" and TT.SUBTIPO_TRANSACAO IN ('N','T','I') ";
                }

                sql += $@"
                        and DTA_ENTRADA_SAIDA between  
                      {CNPUtils.DataPSql(filtro.dataInicio, Conexao.GetInstance().BancoDeDados)}
                        and {CNPUtils.DataPSql(filtro.dataFim, Conexao.GetInstance().BancoDeDados)}";

                if (!string.IsNullOrEmpty(filtroPecas.classificacao))
                {
                    sql += $@" and PDH.CLASS_ABC in ( {ListaClassificacao(filtroPecas.classificacao)} ) ";
                }

                sql += $@" and PIE.TIPO_INDUSTRIALIZACAO is null ";

                if (filtroPecas.consultaAnalitica)
                {
                    sql += $@" group by PDH.CLASS_ABC, TT.TIPO, PIE.ITEM_ESTOQUE_PUB, tt.SUBTIPO_TRANSACAO ";
                }
                else
                {
                    sql += $@" group by PDH.CLASS_ABC, TT.TIPO, tt.SUBTIPO_TRANSACAO ";
                }
            }

            // Only the first result table is read.
            var movim = Conexao.GetInstance().GetData(sql).Tables[0];

            if (movim.Rows.Count > 0)
            {
                foreach (DataRow drAux in movim.Rows)
                {
                    PecasAbcAtualModel pAtual = null;
                    bool add = false;
                    if (filtroPecas.consultaAnalitica)
                    {
                        // In analytic mode, the row is matched only on the published item code, so
                        // the first entry with that code receives it regardless of class.
                        pAtual = atual.Where(p => p.itemEstoquePub == drAux["ITEM_ESTOQUE_PUB"].ToString()).FirstOrDefault();

                        // An unmatched movement row becomes a new entry with zero stock and is
                        // appended after the stock rows. It then takes part in the percentage step
                        // like any other entry.
                        if (pAtual == null)
                        {
                            add = true;
                            pAtual = new PecasAbcAtualModel()
                            {
                                class_abc = drAux["CLASS_ABC"].ToString(),
                                itemEstoquePub = drAux["ITEM_ESTOQUE_PUB"].ToString()
                            };
                        }
                    }
                    else
                    {
                        // In synthetic mode, the row is matched on class letter. Each class
                        // appears at most once in the stock rows, so at most one entry can match.
                        pAtual = atual.Where(p => p.class_abc == drAux["CLASS_ABC"].ToString()).FirstOrDefault();

                        if (pAtual == null)
                        {
                            add = true;
                            pAtual = new PecasAbcAtualModel()
                            {
                                class_abc = drAux["CLASS_ABC"].ToString(),
                                itemEstoquePub = drAux["ITEM_ESTOQUE_PUB"].ToString()
                            };
                        }
                        else
                        {
                            // Copies the row's class and its empty item placeholder onto the
                            // matched entry. Since the entry was found by that same class, the
                            // values are unchanged.
                            pAtual.class_abc = drAux["CLASS_ABC"].ToString();
                            pAtual.itemEstoquePub = drAux["ITEM_ESTOQUE_PUB"].ToString();
                        }
                    }

                    // TIPO 'S' with a non-T subtype fills quantidadeSaida and vendas, and S with T
                    // fills saidasTransf. Any other TIPO with a non-T subtype fills
                    // quantidadeEntrada and compras, and with T adds to comprasTranf. Only non-T
                    // rows reach the totals, so the sales and purchase shares leave transfers out.
                    if (drAux["TIPO"].ToString() == "S")
                    {
                        if (drAux["SUBTIPO_TRANSACAO"].ToString() != "T")
                        {
                            // These fields are assigned, not added. If two non-T rows of one
                            // direction reach the same entry, such as subtypes N and I, the entry
                            // keeps the later row while the totals keep both.
                            pAtual.quantidadeSaida = Math.Round(drAux["QUANTIDADE"].ToString().ToDouble(), 2);
                            pAtual.vendas = drAux["VALOR_ESTOQUE"].ToString().ToDouble();
                            totalVendasQtd += Math.Round(drAux["QUANTIDADE"].ToString().ToDouble(), 2);
                            totalVendasVal += drAux["VALOR_ESTOQUE"].ToString().ToDouble();
                        }
                        else
                        {
                            pAtual.saidasTransf = drAux["VALOR_ESTOQUE"].ToString().ToDouble();
                        }
                    }
                    else
                    {
                        if (drAux["SUBTIPO_TRANSACAO"].ToString() != "T")
                        {
                            pAtual.quantidadeEntrada = Math.Round(drAux["QUANTIDADE"].ToString().ToDouble(), 2);
                            pAtual.compras = drAux["VALOR_ESTOQUE"].ToString().ToDouble();
                            totalComprasQtd += Math.Round(drAux["QUANTIDADE"].ToString().ToDouble(), 2);
                            totalComprasVal += drAux["VALOR_ESTOQUE"].ToString().ToDouble();
                        }
                        else
                        {
                            // comprasTranf accumulates quantity with +=, whereas every other
                            // transfer field stores a value.
                            pAtual.comprasTranf += Math.Round(drAux["QUANTIDADE"].ToString().ToDouble(), 2);
                        }
                    }

                    if (add)
                    {
                        // New entries are added only after their values are set. Matched entries
                        // are updated in place through the list's reference.
                        atual.Add(pAtual);
                    }

                }
            }


            //SOMA VALOR E QUANTIDADES DO MES ANTERIOR

            if (filtroPecas.ValorizadoPor == 0)
            {
                // The earlier-period movements use the same valuation split. They are windowed
                // from dtaIni to dtaFim and classified by PDH at dtaIni's month.
                sql = " select sum(FMI.VAL_CUSTO_MEDIO) VALOR_ESTOQUE, ";
            }
            else
            {
                if (Conexao.GetInstance().BancoDeDados == "ORACLE")
                {
                    sql = " select sum(cast(((SELECT CUSTO_REPOS(FMI.EMPRESA, " +
                        "FMI.REVENDA,FMI.ITEM_ESTOQUE) FROM DUAL) * FMI.QUANTIDADE) as numeric(17,2))) VALOR_ESTOQUE,";
                }
                else if (Conexao.GetInstance().BancoDeDados == "SQLSERVER")
                {
                    sql = @"
                          select sum(cast((dbo.CUSTO_REPOS(FMI.EMPRESA,
                                FMI.REVENDA, 
                                FMI.ITEM_ESTOQUE) *  
                                FMI.QUANTIDADE) as numeric(17, 2))) VALOR_ESTOQUE,
                        ";
                }
                else
                {
                    sql = @"
                        select sum(cast(((SELECT CUSTO_REPOSICAO FROM CUSTO_REPOS(FMI.EMPRESA,
                            FMI.REVENDA,FMI.ITEM_ESTOQUE)) * FMI.QUANTIDADE) as numeric(17,2))) VALOR_ESTOQUE,
                        ";
                }
            }

            sql += @"
                        sum(FMI.QUANTIDADE) QUANTIDADE,
                        PDH.CLASS_ABC, 
                        TT.TIPO, tt.SUBTIPO_TRANSACAO
                    ";
            if (filtroPecas.consultaAnalitica)
            {
                sql += " ,PIE.ITEM_ESTOQUE_PUB ITEM_ESTOQUE_PUB ";
            }
            else
            {
                sql += " , cast('' as varchar(1)) ITEM_ESTOQUE_PUB ";
            }
            // In this query PIE is joined through the FMI and FMC columns rather than through PIR.
            sql += @"
                        from   FAT_MOVIMENTO_ITEM FMI, 
                      FAT_MOVIMENTO_CAPA FMC, 
                      PEC_DEMANDA_HISTORICA PDH,
                      FAT_TIPO_TRANSACAO TT,
                      pec_item_revenda PIR,
                      PEC_ITEM_ESTOQUE PIE 
               where FMC.EMPRESA = FMI.EMPRESA 
                 and FMC.REVENDA = FMI.REVENDA 
                 and FMC.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL 
                 and FMC.SERIE_NOTA_FISCAL = FMI.SERIE_NOTA_FISCAL 
                 and FMC.TIPO_TRANSACAO = FMI.TIPO_TRANSACAO 
                 and FMC.CONTADOR = FMI.CONTADOR 
                 and PDH.EMPRESA = FMI.EMPRESA 
                 and PDH.REVENDA = FMI.REVENDA 
                 and PDH.ITEM_ESTOQUE = FMI.ITEM_ESTOQUE 
                 and PDH.ANO = " + dtaIni.Year.ToString() + @"
                 and PDH.MES = " + dtaIni.Month.ToString() + @"
                 and FMI.EMPRESA            = PIR.EMPRESA 
                 and FMI.REVENDA            = PIR.REVENDA 
                 and FMI.ITEM_ESTOQUE       = PIR.ITEM_ESTOQUE  
                 and FMC.TIPO_TRANSACAO = TT.TIPO_TRANSACAO 
                 and FMC.STATUS  = 'F'
                 and PIE.ITEM_ESTOQUE = FMI.ITEM_ESTOQUE 
                  and PIE.EMPRESA = FMC.EMPRESA 
                    ";
            if (!string.IsNullOrEmpty(empresaRevenda) && !empresaRevendaBranco)
            {
                sql += @" and (" + CNPUtils.SQLEmpresaRevendaCNPUtils(empresaRevenda, "FMC.EMPRESA", "FMC.REVENDA") + ") ";
            }
            // Applies the same transaction-code rule as the selected-period queries: entries
            // always pass, and other types need the configured code.
            if (transacoesVendaPecas > 1)
            {
                sql += $@" and ((TT.TIPO = 'E') or (TT.TIPO_TRANSACAO in ({transacoesVendaPecas}))) ";
            }
            if (filtroPecas.ignorarItensComVendaContabilIgualAZero)
            {
                sql += $@" and TT.SUBTIPO_TRANSACAO IN ('N','T') ";
            }
            else
            {
                sql += $@" and TT.SUBTIPO_TRANSACAO IN ('N','T','I') ";
            }
            // FMC.DTA_ENTRADA_SAIDA is qualified here, and BETWEEN includes both dtaIni and
            // dtaFim.
            sql += $@"
                        and FMC.DTA_ENTRADA_SAIDA between
                        {CNPUtils.DataPSql(dtaIni, Conexao.GetInstance().BancoDeDados)}
                        and {CNPUtils.DataPSql(dtaFim, Conexao.GetInstance().BancoDeDados)}
                    ";
            if (!string.IsNullOrEmpty(filtroPecas.classificacao))
            {
                sql += $@" and PDH.CLASS_ABC in ( {ListaClassificacao(filtroPecas.classificacao)} ) ";
            }

            sql += $@" and PIE.TIPO_INDUSTRIALIZACAO is null ";

            if (filtroPecas.consultaAnalitica)
            {
                sql += $@" group by PDH.CLASS_ABC, TT.TIPO, PIE.ITEM_ESTOQUE_PUB, TT.SUBTIPO_TRANSACAO ";
            }
            else
            {
                sql += $@" group by PDH.CLASS_ABC, TT.TIPO,TT.SUBTIPO_TRANSACAO ";
            }

            // The movim variable is reused for the earlier-period result.
            movim = Conexao.GetInstance().GetData(sql).Tables[0];

            if (movim.Rows.Count > 0)
            {
                foreach (DataRow drAux in movim.Rows)
                {
                    PecasAbcAnteriorModel pAnterior = null;
                    bool add = false;
                    if (filtroPecas.consultaAnalitica)
                    {
                        // Matching follows the selected-period rules, but only values are stored
                        // for the earlier period. No quantities are stored, so there is no
                        // turnover for this period.
                        pAnterior = anterior.Where(p => p.itemEstoquePub == drAux["ITEM_ESTOQUE_PUB"].ToString()).FirstOrDefault();

                        if (pAnterior == null)
                        {
                            add = true;
                            pAnterior = new PecasAbcAnteriorModel()
                            {
                                class_abc = drAux["CLASS_ABC"].ToString(),
                                itemEstoquePub = drAux["ITEM_ESTOQUE_PUB"].ToString()
                            };
                        }
                    }
                    else
                    {
                        pAnterior = anterior.Where(p => p.class_abc == drAux["CLASS_ABC"].ToString()).FirstOrDefault();

                        if (pAnterior == null)
                        {
                            add = true;
                            pAnterior = new PecasAbcAnteriorModel()
                            {
                                class_abc = drAux["CLASS_ABC"].ToString(),
                                itemEstoquePub = drAux["ITEM_ESTOQUE_PUB"].ToString()
                            };
                        }
                    }

                    if (drAux["TIPO"].ToString() == "S")
                    {
                        if (drAux["SUBTIPO_TRANSACAO"].ToString() != "T")
                        {
                            // As in the selected-period merge, non-T values are assigned and
                            // totalled, while transfer values go to saidasTransfMa or
                            // comprasTransfMa and stay out of the totals.
                            pAnterior.vendasMa = drAux["VALOR_ESTOQUE"].ToString().ToDouble();
                            totalVendasValMA += drAux["VALOR_ESTOQUE"].ToString().ToDouble();
                        }
                        else
                        {
                            pAnterior.saidasTransfMa = drAux["VALOR_ESTOQUE"].ToString().ToDouble();
                        }
                    }
                    else
                    {
                        if (drAux["SUBTIPO_TRANSACAO"].ToString() != "T")
                        {
                            pAnterior.comprasMa = drAux["VALOR_ESTOQUE"].ToString().ToDouble();
                            totalComprasValMA += drAux["VALOR_ESTOQUE"].ToString().ToDouble();
                        }
                        else
                        {
                            pAnterior.comprasTransfMa = drAux["VALOR_ESTOQUE"].ToString().ToDouble();
                        }
                    }

                    if (add)
                    {
                        anterior.Add(pAnterior);
                    }

                }
                // This final step sits inside the check that the earlier-period movement query
                // returned rows. When that query returns nothing, no shares are set and
                // giroEstoque keeps the raw SALDO_INICIAL sum.
                foreach (PecasAbcAtualModel a in atual)
                {
                    // Each share is the part divided by its total times 100, rounded to two
                    // decimals. The 0.001 guard skips empty totals and leaves the default. For
                    // example, estoque 2500 out of totalEstoque 10000 gives 25.
                    if (totalEstoque > 0.001)
                        a.estoquePer = Math.Round(a.estoque / totalEstoque * 100, 2);
                    if (totalVendasVal > 0.001)
                        a.vendasPer = Math.Round(a.vendas / totalVendasVal * 100, 2);
                    if (totalComprasVal > 0.001)
                        a.comprasPer = Math.Round(a.compras / totalComprasVal * 100, 2);
                    if (totalQuantidadeAtual > 0.001)
                        a.quantidadePer = Math.Round(a.quantidade / totalQuantidadeAtual * 100, 2);
                    // Turnover is outbound quantity divided by inbound quantity plus stock
                    // quantity. For example, 30 out, 20 in and 40 in stock give 30 / 60 = 0.5.
                    // Zero is used when the denominator is at or below 0.009.
                    if (a.quantidadeEntrada + a.giroEstoque > 0.009)
                        a.giroEstoque = Math.Round(a.quantidadeSaida / (a.quantidadeEntrada + a.giroEstoque), 2);
                    else
                        a.giroEstoque = 0;

                    // Days of supply is stock value divided by sales value times 30. For example,
                    // estoque 9000 and vendas 3000 give 90. With no sales it is 0.
                    if (a.vendas > 0.009)
                        a.suprimento = Math.Round(a.estoque / a.vendas * 30, 2);
                    else
                        a.suprimento = 0;
                }
                // Earlier-period shares use the same guards as the selected period, but are left
                // unrounded.
                foreach (PecasAbcAnteriorModel ant in anterior)
                {
                    if (totalEstoqueMA > 0.001)
                        ant.estoquePerMa = ant.estoqueMA / totalEstoqueMA * 100;
                    if (totalQuantidadeMA > 0.001)
                        ant.quantidadePerMa = ant.quantidadeMA / totalQuantidadeMA * 100;
                    if (totalVendasValMA > 0.001)
                        ant.vendasPerMa = ant.vendasMa / totalVendasValMA * 100;
                    if (totalComprasValMA > 0.001)
                        ant.comprasPerMa = ant.comprasMa / totalComprasValMA * 100;
                }
            }
            // Mock mode adds one blank entry to any empty list, so callers always receive at least
            // one row in each.
            if (mock)
            {
                if (atual == null || atual.Count == 0)
                {
                    atual.Add(new PecasAbcAtualModel());
                }

                if (anterior == null || anterior.Count == 0)
                {
                    anterior.Add(new PecasAbcAnteriorModel());
                }
            }
            // Returns the selected period as Item1 and the earlier period as Item2.
            return new Tuple<IEnumerable<PecasAbcAtualModel>, IEnumerable<PecasAbcAnteriorModel>>(atual, anterior);
        }

        /// <summary>
        /// Splits on commas, trims spaces and surrounding apostrophes, doubles any inner
        /// apostrophe, and wraps each part in quotes. For example, "A, 'B'" becomes 'A','B', O'X
        /// becomes 'O''X', and "A,,B" becomes 'A','','B'. Every caller checks IsNullOrEmpty first,
        /// so an empty or null value never reaches Split.
        /// </summary>
        private static string ListaClassificacao(string classificacao)
        {
            return string.Join(",", classificacao.Split(',')
                .Select(c => "'" + c.Trim().Trim('\'').Replace("'", "''") + "'"));
        }

    }
}
