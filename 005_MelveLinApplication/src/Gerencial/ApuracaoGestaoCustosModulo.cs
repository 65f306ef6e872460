/*
 * Works out cost-goal figures for departments and for their cost origins over a range of months.
 * Sales and profit totals come from finalized sales invoices. Goal rows are read from
 * GER_META_CUSTO_DEP and their origin rows from GER_META_CUSTO_DEP_ORI. Amount spent is the sum of
 * payable FIN_TITULO titles in each goal month. The paged public methods first build a grouped SQL
 * query that carries the sales and profit totals as literals, with zeroed ValorUtilizado and
 * PercentualTotal columns. After paging, they fill those two columns with further per-row queries.
 * The department path reuses the origin query to find each department's origins before summing
 * their spending.
 */
using MelveLin.DTO.Requests.Gerencial;
using MelveLin.DTO.Results.Gerencial;
using MelveLin.ExceptionManager;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Model;
using System;
using System.Collections.Generic;

namespace MelveLin.Application.Gerencial
{
    /// <summary>
    /// Gets its database access from the inherited DbContext and keeps no per-request state, so
    /// every value flows through method parameters and request objects.
    /// </summary>
    public class ApuracaoGestaoCustosModulo : MelveLin.Infra.Modulos.BaseModulo
    {
        /// <summary>
        /// Tells the CNPUtils date helpers which SQL dialect to write date literals for:
        /// "SQLSERVER" when the context is SQL Server, otherwise "ORACLE".
        /// </summary>
        string bancoDeDados => this.DbContext.IsSqlServer() ? "SQLSERVER" : "ORACLE";

        #region Aba - Departamentos
        /// <summary>
        /// Sums part value and cost and service value and cost over the chosen company/branch pairs
        /// and month range, returning a single result row. Both paged queries embed this row's
        /// Venda and Lucro in their SQL.
        /// </summary>
        public ApuracaoGestaoCustoResult ObterTotaisVendaLucro(ApuracaoGestaoCustosModuloRequest filtro)
        {
            // Only headers with STATUS 'F' and a transaction type whose TIPO is 'S' count. Items
            // and services are pre-aggregated per invoice key before the left joins, so an invoice
            // with several items and several services is not multiplied. Part cost falls back to
            // the item's real total when VAL_CUSTO_TEL is null. Service cost is the branch's
            // CUSTO_MAODEOBRA times quantity when that rate is positive, otherwise the service's
            // real total.
            string sql = @"select 
                                sum(coalesce(FMI.ValorTotalPeca,0)) ValorPecas,
                                sum(coalesce(FMI.CustoTotalPeca,0)) CustoPecas,
                                sum(coalesce(FMS.ValorTotalServico,0)) ValorServicos,
                                sum(coalesce(FMS.CustoTotalServico,0)) CustoServicos
                                --,sum(COALESCE(FMI.ValorTotalPeca, 0) + COALESCE(FMS.ValorTotalServico, 0)) Vendas
                                --,sum(COALESCE(FMI.ValorTotalPeca, 0) + COALESCE(FMS.ValorTotalServico, 0) - COALESCE(FMI.CustoTotalPeca, 0) - COALESCE(FMS.CustoTotalServico, 0)) Lucro
                          FROM FAT_MOVIMENTO_CAPA FMC
				         inner join FAT_TIPO_TRANSACAO FTT on (FTT.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO)
                          left join (   SELECT FMI.EMPRESA,
										       FMI.REVENDA,
										       FMI.NUMERO_NOTA_FISCAL,
										       FMI.SERIE_NOTA_FISCAL,
										       FMI.TIPO_TRANSACAO,
										       FMI.CONTADOR,
										       SUM(FMI.VAL_TOTAL_REAL_ITEM) ValorTotalPeca,
										       SUM(coalesce(FMI.VAL_CUSTO_TEL,FMI.VAL_TOTAL_REAL_ITEM)) CustoTotalPeca
										  FROM FAT_MOVIMENTO_ITEM FMI
   							             group by FMI.EMPRESA, FMI.REVENDA, FMI.NUMERO_NOTA_FISCAL, FMI.SERIE_NOTA_FISCAL, FMI.TIPO_TRANSACAO, FMI.CONTADOR
                                     ) FMI on (FMC.EMPRESA = FMI.EMPRESA 
                                           and FMC.REVENDA = FMI.REVENDA
                                           and FMC.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL
                                           and FMC.SERIE_NOTA_FISCAL = FMI.SERIE_NOTA_FISCAL
                                           and FMC.TIPO_TRANSACAO = FMI.TIPO_TRANSACAO
                                           and FMC.CONTADOR = FMI.CONTADOR)
                           left join (  SELECT FMS.EMPRESA,
										       FMS.REVENDA,
										       FMS.NUMERO_NOTA_FISCAL,
										       FMS.SERIE_NOTA_FISCAL,
										       FMS.TIPO_TRANSACAO,
										       FMS.CONTADOR,
					                           SUM(FMS.VAL_REAL_TOTAL) ValorTotalServico,
					                           SUM(case when coalesce(OP.CUSTO_MAODEOBRA,0) > 0 then OP.CUSTO_MAODEOBRA * FMS.QUANTIDADE  else FMS.VAL_REAL_TOTAL end) CustoTotalServico
					                      FROM FAT_MOVIMENTO_SERVICO FMS
					                     inner join OFI_PARAMETRO OP on (OP.EMPRESA = FMS.EMPRESA and OP.REVENDA = FMS.REVENDA)
					                  group by FMS.EMPRESA, FMS.REVENDA, FMS.NUMERO_NOTA_FISCAL, FMS.SERIE_NOTA_FISCAL, FMS.TIPO_TRANSACAO, FMS.CONTADOR
                                     ) FMS on (FMC.EMPRESA = FMS.EMPRESA 
                                           and FMC.REVENDA = FMS.REVENDA
                                           and FMC.NUMERO_NOTA_FISCAL = FMS.NUMERO_NOTA_FISCAL
                                           and FMC.SERIE_NOTA_FISCAL = FMS.SERIE_NOTA_FISCAL
                                           and FMC.TIPO_TRANSACAO = FMS.TIPO_TRANSACAO
                                           and FMC.CONTADOR = FMS.CONTADOR)
                           WHERE FMC.STATUS = 'F'
   				            AND FTT.TIPO = 'S' ";
            // Departamento is a comma list of dot-separated codes, and only the first two parts
            // are kept, de-duplicated. For example, "1.2.30,1.2.31,1.3.30" becomes ["1.2", "1.3"].
            // An entry with no dot makes dep[1] throw.
            List<string> departamentos = new List<string>();
            if (!string.IsNullOrWhiteSpace(filtro.Departamento))
            {
                foreach (var depto in filtro.Departamento.Split(','))
                {
                    var dep = depto.Split('.');
                    var str_depto = dep[0] + "." + dep[1];
                    if (!departamentos.Contains(str_depto))
                        departamentos.Add(str_depto);
                }
            }
            else
            {
                // A blank or missing Departamento is rejected with status 412 before the month
                // range is checked.
                throw new BeltaroException("Departamento não informado.", statusCode: 412);
            }
            // Turns the company/branch pairs into a condition on FMC.EMPRESA and FMC.REVENDA. Its
            // Command is appended to the SQL and its Parameter object is passed on to the query.
            var departamentosBase = CNPUtils.GetSqlInClauseEmpresaRevenda(string.Join(',', departamentos), "FMC.EMPRESA", "FMC.REVENDA", filtro);
            sql += $" and {departamentosBase.Command}";
            if (filtro.AnoMesIni > filtro.AnoMesFim)
                throw new BeltaroParametrosRequestInvalidos("Ano mês final não pode ser inferior ao ano mês inicial.");
            // Widens the month range to whole days. It runs from the first hour of the first day
            // of AnoMesIni to the last hour of the last day of AnoMesFim, with both bounds written
            // as dialect-specific literals.
            sql += $" and FMC.DTA_PROCESSAMENTO BETWEEN  {CNPUtils.DataHoraPSql(filtro.AnoMesIni.PrimeiroDia().PrimeiraHora(), bancoDeDados)} and {CNPUtils.DataHoraPSql(filtro.AnoMesFim.UltimoDia().UltimaHora(), bancoDeDados)}  ";
            return this.DbContext.Obter<ApuracaoGestaoCustoResult>(sql, departamentosBase.Parameter);
        }
        /// <summary>
        /// Returns one page of department goal rows, each completed with its spending and its
        /// summed goal percentage.
        /// </summary>
        public SQLPaginacaoResultado<ApuracaoGestaoCustosDepartamentoResult> ObterTotaisDepartamentosPaginado(SQLPaginacaoRequest<ApuracaoGestaoCustosModuloFiltro, ApuracaoGestaoCustosModuloRequest> request)
        {
            // SqlObterGestaoCustoDepartamentos is evaluated before paging starts. Its validation
            // and its call to ObterTotaisVendaLucro therefore run even when the page turns out
            // empty.
            var result = new SQLPaginacao().SQLPaginationExecute<ApuracaoGestaoCustosModuloFiltro, ApuracaoGestaoCustosModuloRequest, ApuracaoGestaoCustosDepartamentoResult>(
                    request, SqlObterGestaoCustoDepartamentos(request.DadosAdicionais), true,
                    "DEPARTAMENTO", false
                );
            // Runs several queries per row: origins, goal months, and one title sum per origin per
            // month. The cost grows with page size, origins and months.
            foreach (var apuracaoGestaoCustos in result.Registros)
            {
                // The per-row request carries the row's company, branch, months and date basis but
                // no Departamento. The department code is passed separately to the spending
                // lookup.
                var filtroLinha = new ApuracaoGestaoCustosModuloRequest()
                {
                    Empresa = apuracaoGestaoCustos.Empresa,
                    Revenda = apuracaoGestaoCustos.Revenda,
                    AnoMesFim = request.DadosAdicionais.AnoMesFim,
                    AnoMesIni = request.DadosAdicionais.AnoMesIni,
                    DataBase = request.DadosAdicionais.DataBase
                };
                apuracaoGestaoCustos.ValorUtilizado = this.OberTtotalGastoMetaPorDepartamento(filtroLinha, apuracaoGestaoCustos.Departamento, apuracaoGestaoCustos.CalculoSobre, request.DadosAdicionais.AnoMesIni, request.DadosAdicionais.AnoMesFim);
                apuracaoGestaoCustos.PercentualTotal = this.OberTtotalMetaPorDepartamento(apuracaoGestaoCustos.Empresa, apuracaoGestaoCustos.Revenda, apuracaoGestaoCustos.Departamento, apuracaoGestaoCustos.CalculoSobre, request.DadosAdicionais.AnoMesIni, request.DadosAdicionais.AnoMesFim);
            }
            return result;
        }
        /// <summary>
        /// Checks the month range, loads the sales and profit totals for every company/branch pair
        /// in the filter, and returns the grouped goal query with those totals written in as
        /// literals.
        /// </summary>
        private string SqlObterGestaoCustoDepartamentos(ApuracaoGestaoCustosModuloRequest filtro)
        {
            if (filtro.AnoMesIni > filtro.AnoMesFim)
                throw new BeltaroParametrosRequestInvalidos("Ano mês final não pode ser inferior ao ano mês inicial.");

            // Computed once for the whole filter, so every department row returned shares the same
            // Venda and Lucro.
            var tabela = this.ObterTotaisVendaLucro(filtro);

            // The "en-GB" culture makes the decimals print with a '.' separator so the SQL parses
            // them as numbers. EXISTS keeps only goals that have at least one origin row. The
            // GROUP BY folds the monthly goal rows into one row per company, branch, department
            // and CalculoSobre. The zero columns are placeholders that
            // ObterTotaisDepartamentosPaginado overwrites.
            return $@"select * from (select GMCD.EMPRESA,
                                               GMCD.REVENDA,
                                               GMCD.DEPARTAMENTO,
                                               GD.NOME DepartamentoNome,
                                               GMCD.CALCULO_SOBRE CalculoSobre,
							                   {tabela.Venda.ToString(System.Globalization.CultureInfo.GetCultureInfo("en-GB"))} Venda,
							                   {tabela.Lucro.ToString(System.Globalization.CultureInfo.GetCultureInfo("en-GB"))} Lucro,
                                               0 ValorUtilizado,
                                               0 PercentualTotal
                                          from GER_META_CUSTO_DEP GMCD
                                         INNER JOIN GER_DEPARTAMENTO GD ON (GMCD.EMPRESA = GD.EMPRESA AND GMCD.REVENDA = GD.REVENDA AND GMCD.DEPARTAMENTO = GD.DEPARTAMENTO)
                                         where EXISTS (select GMCDO.ID_GER_META_CUSTO_DEP from GER_META_CUSTO_DEP_ORI GMCDO where GMCDO.ID_GER_META_CUSTO_DEP = GMCD.ID)
                                           {this.MontaFiltros(filtro)}
                                         group by GMCD.EMPRESA,
                                                  GMCD.REVENDA,
                                                  GMCD.DEPARTAMENTO,
                                                  GD.NOME,
                                                  GMCD.CALCULO_SOBRE ) A ";
        }
        /// <summary>
        /// Adds up PECENTUAL_META across every origin of the department's goal rows for the given
        /// CalculoSobre within the month range.
        /// </summary>
        private decimal OberTtotalMetaPorDepartamento(int empresa, int revenda, int departamento, char? calculoSobre, DateTime anoMesIni, DateTime anoMesFim)
        {
            string sql = @"select sum(GMCDO.PECENTUAL_META) 
                          from GER_META_CUSTO_DEP_ORI GMCDO
                         where GMCDO.ID_GER_META_CUSTO_DEP in (select GMCD.ID
                                                                 from GER_META_CUSTO_DEP GMCD
                                                                where GMCD.EMPRESA = :empresa
                                                                  and GMCD.REVENDA = :revenda
                                                                  and GMCD.DEPARTAMENTO  = :departamento
                                                                  and GMCD.CALCULO_SOBRE = :calculoSobre
                                                                  and GMCD.ANO_MES BETWEEN :anoMesIni and :anoMesFim) ";
            // Months are compared as yyyyMM integers, year times 100 plus month, which matches the
            // numeric ANO_MES column and keeps the BETWEEN ordering correct.
            return this.DbContext.ExecuteScalar<decimal>(sql, new { empresa = empresa, revenda = revenda, departamento = departamento, calculoSobre = calculoSobre, anoMesIni = anoMesIni.ToString("yyyyMM").ToInt(), anoMesFim = anoMesFim.ToString("yyyyMM").ToInt() });
        }
        /// <summary>
        /// Same sum as the department version, limited to one ORIGEM through a join on the goal id.
        /// </summary>
        private decimal OberTtotalMetaPorOrigemDepartamento(int empresa, int revenda, int departamento, int origem, char? calculoSobre, DateTime anoMesIni, DateTime anoMesFim)
        {
            string sql = @"select sum(GMCDO.PECENTUAL_META)
                          from GER_META_CUSTO_DEP_ORI GMCDO,
                               GER_META_CUSTO_DEP GMCD
                         where GMCDO.ID_GER_META_CUSTO_DEP = GMCD.ID
                           and GMCD.EMPRESA = :empresa
                           and GMCD.REVENDA = :revenda
                           and GMCD.DEPARTAMENTO  = :departamento
                           and GMCDO.ORIGEM = :origem
                           and GMCD.CALCULO_SOBRE = :calculoSobre
                           and GMCD.ANO_MES BETWEEN :anoMesIni and :anoMesFim ";
            return this.DbContext.ExecuteScalar<decimal>(sql, new { empresa = empresa, revenda = revenda, departamento = departamento, origem = origem, calculoSobre = calculoSobre, anoMesIni = anoMesIni.ToString("yyyyMM").ToInt(), anoMesFim = anoMesFim.ToString("yyyyMM").ToInt() });
        }
        /// <summary>
        /// Adds up spending for a department by listing the origins it has goals for and summing
        /// each origin's spending over the goal months.
        /// </summary>
        private decimal OberTtotalGastoMetaPorDepartamento(ApuracaoGestaoCustosModuloRequest request, int departamento, char? calculoSobre, DateTime anoMesIni, DateTime anoMesFim)
        {
            decimal total = 0;
            // Departamento is a string on the origin request, so the numeric code is converted.
            // The SQL binds this request's properties by name (:Empresa, :Revenda, :Departamento,
            // :CalculoSobre).
            var origens = new ApuracaoGestaoCustosOrigemRequest()
            {
                Empresa = request.Empresa,
                Revenda = request.Revenda,
                AnoMesFim = request.AnoMesFim,
                AnoMesIni = request.AnoMesIni,
                CalculoSobre = calculoSobre,
                DataBase = request.DataBase,
                Departamento = departamento.ToString()
            };
            // Builds its SQL through SqlObterGestaoCustoOrigensDepartamento, so each call also
            // runs ObterTotaisVendaLucro and the month-range check again.
            var gastosOrigens = this.ObterTotaisOrigensPorDepartamento(origens);
            foreach (var gastoOrigem in gastosOrigens)
            {
                total += this.OberTtotalGastoMetaPorOrigemDepartamento(gastoOrigem.Empresa, gastoOrigem.Revenda, gastoOrigem.Departamento, gastoOrigem.Origem, gastoOrigem.CalculoSobre, anoMesIni, anoMesFim, request.DataBase);
            }
            return total;
        }
        /// <summary>
        /// Spending is counted only for months that have a goal row for this department and
        /// CalculoSobre. Months in the range without a goal add nothing.
        /// </summary>
        private decimal OberTtotalGastoMetaPorOrigemDepartamento(int empresa, int revenda, int departamento, int origem, char? calculoSobre, DateTime anoMesIni, DateTime anoMesFim, char dataBase)
        {
            // Returns ANO_MES values as yyyyMM integers. They are turned back into strings for the
            // per-month title query.
            var anoMes = this.OberAnosMesesMetaDepartamento(empresa, revenda, departamento, calculoSobre, anoMesIni, anoMesFim);
            decimal total = 0;
            foreach (var anoMesDatas in anoMes)
            {
                total += this.OberTtotalGastoMetaPorOrigemDepartamentoAnoMes(empresa, revenda, departamento, origem, anoMesDatas.ToString(), dataBase);
            }
            return total;
        }
        /// <summary>
        /// Lists the ANO_MES of each goal row matching the department, CalculoSobre and month
        /// range, one entry per row returned.
        /// </summary>
        private List<int> OberAnosMesesMetaDepartamento(int empresa, int revenda, int departamento, char? calculoSobre, DateTime anoMesIni, DateTime anoMesFim)
        {
            string sql = @"select GMCD.ANO_MES
                          from GER_META_CUSTO_DEP GMCD
                         where GMCD.EMPRESA = :empresa
                           and GMCD.REVENDA = :revenda
                           and GMCD.DEPARTAMENTO  = :departamento
                           and GMCD.CALCULO_SOBRE = :calculoSobre
                           and GMCD.ANO_MES BETWEEN :anoMesIni and :anoMesFim ";
            return this.DbContext.ObterListaScalar<int>(sql, new
            {
                empresa = empresa,
                revenda = revenda,
                departamento = departamento,
                calculoSobre = calculoSobre,
                anoMesIni = anoMesIni.ToString("yyyyMM").ToInt(),
                anoMesFim = anoMesFim.ToString("yyyyMM").ToInt()
            });
        }
        /// <summary>
        /// Totals the payable titles of one department and origin within one calendar month.
        /// </summary>
        private decimal OberTtotalGastoMetaPorOrigemDepartamentoAnoMes(int empresa, int revenda, int departamento, int origem, string anoMes, char dataBase)
        {
            // Expects a six-character yyyyMM string: the first four characters give the year and
            // the next two the month. The range then runs from day 1 to the month's last day.
            var dataIni = new DateTime(anoMes.Substring(0, 4).ToInt(), anoMes.Substring(4, 2).ToInt(), 1);
            var dataFim = dataIni.UltimoDia();
            // Titles with status CA, CD or DE are left out, and only payables ('P') count. A
            // DataBase of '1' filters on the due date; any other value filters on the issue date.
            // Company, branch, department and origin are bound parameters, while the dates are
            // inlined as dialect literals.
            string sql = $@"select sum(FT.VAL_TITULO)
                          from FIN_TITULO FT
                         where FT.STATUS not in ('CA', 'CD', 'DE')
                           and FT.PAGAR_RECEBER = 'P'
                           and FT.EMPRESA = :empresa
                           and FT.REVENDA = :revenda
                           and FT.DEPARTAMENTO  =:departamento
                           and FT.ORIGEM = :origem
                           and {(dataBase == '1' ? "FT.DTA_VENCIMENTO" : "FT.DTA_EMISSAO")} BETWEEN {CNPUtils.DataPSql(dataIni, this.bancoDeDados)} and {CNPUtils.DataPSql(dataFim, this.bancoDeDados)}  ";
            // Reads the sum as a nullable decimal, so a month with no matching titles yields 0
            // instead of null.
            return this.DbContext.ExecuteScalar<decimal?>(sql, new
            {
                empresa = empresa,
                revenda = revenda,
                departamento = departamento,
                origem = origem
            }).GetValueOrDefault();
        }
        /// <summary>
        /// Builds the WHERE fragment on GMCD for the department query: an OR of exact
        /// company/branch/department matches followed by the ANO_MES range.
        /// </summary>
        private string MontaFiltros(ApuracaoGestaoCustosModuloRequest filtro)
        {
            string sqlTemp = "";
            List<string> departamentos = new List<string>();
            if (!string.IsNullOrWhiteSpace(filtro.Departamento))
            {
                foreach (var depto in filtro.Departamento.Split(','))
                {
                    var dep = depto.Split('.');
                    // Each entry must have at least three dot parts. A part that is not numeric
                    // parses as 0, which then matches code 0 instead of failing.
                    int.TryParse(dep[0], out int empresa);
                    int.TryParse(dep[1], out int revenda);
                    int.TryParse(dep[2], out int departamento);
                    // Only parsed integers reach the SQL text. Repeated entries produce the same
                    // text and are added once, so "1.2.30,1.2.30" gives a single condition.
                    var str_depto = $" (GMCD.EMPRESA = {empresa} AND GMCD.REVENDA = {revenda} AND GMCD.DEPARTAMENTO = {departamento}) ";
                    if (!departamentos.Contains(str_depto))
                        departamentos.Add(str_depto);
                }
                // With entries "1.2.30" and "1.3.5" this yields " and ( (…EMPRESA = 1 AND …REVENDA
                // = 2 AND …DEPARTAMENTO = 30) or (…EMPRESA = 1 AND …REVENDA = 3 AND …DEPARTAMENTO
                // = 5) ) ".
                sqlTemp = " and (" + string.Join(" or ", departamentos) + ") ";
            }
            else
            {
                // Same 412 rejection as in ObterTotaisVendaLucro, which already ran with this
                // filter.
                throw new BeltaroException("Departamento não informado.", statusCode: 412);
            }
            // The bounds are written as yyyyMM digits, so the SQL compares them as numbers against
            // ANO_MES.
            sqlTemp += " and GMCD.ANO_MES BETWEEN " + filtro.AnoMesIni.ToString("yyyyMM") + " and " + filtro.AnoMesFim.ToString("yyyyMM");
            return sqlTemp;
        }
        #endregion
        #region Aba - Origens
        /// <summary>
        /// Runs the origin query without paging. The request object supplies the named SQL
        /// parameters.
        /// </summary>
        private List<ApuracaoGestaoCustosOrigemResult> ObterTotaisOrigensPorDepartamento(ApuracaoGestaoCustosOrigemRequest request)
        {
            return this.DbContext.ObterLista<ApuracaoGestaoCustosOrigemResult>(this.SqlObterGestaoCustoOrigensDepartamento(request), request);
        }
        /// <summary>
        /// Returns one page of origin goal rows for a single department, each completed with the
        /// origin's spending over its goal months and its summed goal percentage.
        /// </summary>
        public SQLPaginacaoResultado<ApuracaoGestaoCustosOrigemResult> ObterTotaisOrigensPorDepartamentoPaginado(SQLPaginacaoRequest<ApuracaoGestaoCustosOrigemFiltro, ApuracaoGestaoCustosOrigemRequest> request)
        {
            var result = new SQLPaginacao().SQLPaginationExecute<ApuracaoGestaoCustosOrigemFiltro, ApuracaoGestaoCustosOrigemRequest, ApuracaoGestaoCustosOrigemResult>(
                    request, SqlObterGestaoCustoOrigensDepartamento(request.DadosAdicionais), true,
                    "DEPARTAMENTO", false
                );
            // Each row costs one goal-month query plus one title query per goal month, and one
            // more query for the percentage.
            foreach (var apuracaoGestaoCustos in result.Registros)
            {
                apuracaoGestaoCustos.ValorUtilizado = this.OberTtotalGastoMetaPorOrigemDepartamento(apuracaoGestaoCustos.Empresa, apuracaoGestaoCustos.Revenda, apuracaoGestaoCustos.Departamento, apuracaoGestaoCustos.Origem, apuracaoGestaoCustos.CalculoSobre, request.DadosAdicionais.AnoMesIni, request.DadosAdicionais.AnoMesFim, request.DadosAdicionais.DataBase);
                apuracaoGestaoCustos.PercentualTotal = this.OberTtotalMetaPorOrigemDepartamento(apuracaoGestaoCustos.Empresa, apuracaoGestaoCustos.Revenda, apuracaoGestaoCustos.Departamento, apuracaoGestaoCustos.Origem, apuracaoGestaoCustos.CalculoSobre, request.DadosAdicionais.AnoMesIni, request.DadosAdicionais.AnoMesFim);
            }
            return result;
        }
        /// <summary>
        /// Checks the month range, loads sales and profit for the request's company/branch pair,
        /// and returns the origin-level goal query with those totals inlined.
        /// </summary>
        private string SqlObterGestaoCustoOrigensDepartamento(ApuracaoGestaoCustosOrigemRequest filtro)
        {
            if (filtro.AnoMesIni > filtro.AnoMesFim)
                throw new BeltaroParametrosRequestInvalidos("Ano mês final não pode ser inferior ao ano mês inicial.");
            // Adapts the origin request to the department request shape that ObterTotaisVendaLucro
            // expects.
            var filtroTabelaAuxiliar = new ApuracaoGestaoCustosModuloRequest()
            {
                Empresa = filtro.Empresa,
                Revenda = filtro.Revenda,
                AnoMesFim = filtro.AnoMesFim,
                AnoMesIni = filtro.AnoMesIni,
                DataBase = filtro.DataBase
            };
            // Built in the "empresa.revenda.departamento" form, but ObterTotaisVendaLucro keeps
            // only the first two parts. Venda and Lucro here therefore cover the whole
            // company/branch pair, not just the department.
            filtroTabelaAuxiliar.Departamento = $"{filtro.Empresa}.{filtro.Revenda}.{filtro.Departamento}";
            var tabela = this.ObterTotaisVendaLucro(filtroTabelaAuxiliar);
            // Joins each goal origin to its goal, department name and origin description. Company,
            // branch, department and CalculoSobre are bound from the request, and the month range
            // is inlined as yyyyMM numbers. The GROUP BY folds the months into one row per origin,
            // and the zero columns are filled after paging.
            return $@"select * from (select GMCD.EMPRESA,
	                                           GMCD.REVENDA,
	                                           GMCD.DEPARTAMENTO,
	                                           GD.NOME DepartamentoNome,
	                                           GMCDO.ORIGEM,
	                                           FO.DES_ORIGEM DesOrigem,
	                                           GMCD.CALCULO_SOBRE CalculoSobre,
	                                           {tabela.Venda.ToString(System.Globalization.CultureInfo.GetCultureInfo("en-GB"))} Venda,
	                                           {tabela.Lucro.ToString(System.Globalization.CultureInfo.GetCultureInfo("en-GB"))} Lucro,
	                                           0 ValorUtilizado,
	                                           0 PercentualTotal
                                          from GER_META_CUSTO_DEP_ORI GMCDO,
                                               GER_META_CUSTO_DEP GMCD,
                                               GER_DEPARTAMENTO GD,
                                               FIN_ORIGEM FO
                                         where GMCDO.ID_GER_META_CUSTO_DEP = GMCD.ID
                                           and GMCD.EMPRESA = GD.EMPRESA
                                           and GMCD.REVENDA = GD.REVENDA
                                           and GMCD.DEPARTAMENTO = GD.DEPARTAMENTO
                                           and GMCDO.EMPRESA = FO.EMPRESA
                                           and GMCDO.REVENDA = FO.REVENDA
                                           and GMCDO.ORIGEM = FO.ORIGEM
                                           and GMCD.EMPRESA = :Empresa
                                           and GMCD.REVENDA = :Revenda
                                           and GMCD.DEPARTAMENTO  = :Departamento
                                           and GMCD.CALCULO_SOBRE = :CalculoSobre
                                           and GMCD.ANO_MES BETWEEN {filtro.AnoMesIni.ToString("yyyyMM") + " and " + filtro.AnoMesFim.ToString("yyyyMM")}
                                         group by GMCD.EMPRESA,
		                                          GMCD.REVENDA,
		                                          GMCD.DEPARTAMENTO,
		                                          GD.NOME,
		                                          GMCDO.ORIGEM,
		                                          FO.DES_ORIGEM,
		                                          GMCD.CALCULO_SOBRE) A ";
        }
        #endregion
    }
}
