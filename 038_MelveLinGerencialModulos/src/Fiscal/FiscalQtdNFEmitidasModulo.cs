/*
 * Builds a month-by-month count of finished fiscal notes for each company and branch over a date
 * range. The grouped query returns one row per company, branch, year and month.
 * GeraColunasDinamicas pivots those rows into one record per company and branch, keyed by month
 * labels. GerarColunasMesAnoPorExtenso lists every month label in the requested range, including
 * months with no notes. Both build labels the same way, so the row keys match the column headers.
 */
using MelveLin.DTO.Models.Gerencial;
using MelveLin.DTO.Models.Gerencial.Fiscal;
using MelveLin.Geral;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Geral;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace MelveLin.Gerencial.Modulos.Fiscal
{
    public class FiscalQtdNFEmitidasModulo
    {
        private const string rota = "ConsultaGerencial/Fiscal/QtdNFEmitida";

        public string GetRota() => rota;

        public FiscalQtdNFEmitidasModel ConsultaQtdNFEmitidas(GerencialConsultaModel filtros)
        {
            FiltrosFiscalQtdNFEmitidas filtrosGrupo = new GerDefault().ObterDefault<FiltrosFiscalQtdNFEmitidas>(filtros.codigoFilial, GetRota(), filtros.codigoUsuario);
            if (filtrosGrupo == null)
            {
                filtrosGrupo = new FiltrosFiscalQtdNFEmitidas();
            }

            // The EXTRACT forms cover every database other than SQL Server. The same text is
            // reused in the SELECT, GROUP BY and ORDER BY clauses, so all three always agree.
            string mes = " EXTRACT(MONTH FROM FMC.dta_entrada_saida) ";
            string ano = " EXTRACT(YEAR FROM FMC.dta_entrada_saida) ";
            string bancoDados = Conexao.BancoDados();
            if (bancoDados == "SQLSERVER")
            {
                mes = " MONTH(FMC.dta_entrada_saida) ";
                ano = " YEAR(FMC.dta_entrada_saida) ";
            }
            var linhaResponse = new FiscalQtdNFEmitidasModel();
            // Placeholder {0} is the year expression and {1} the month expression. The client join
            // selects no columns, but it still drops notes without a matching client.
            var query = string.Format(@"SELECT FMC.empresa Empresa, 
                                             FMC.revenda Revenda, 
                                             {0}  Ano, 
                                             {1}  Mes, 
                                             Count(*) Quantidade 
                                    FROM   fat_movimento_capa FMC 
                                           INNER JOIN (SELECT usuario, 
                                                              login 
                                                       FROM   ger_usuario) USU 
                                                   ON ( USU.usuario = FMC.usuario ) 
                                           INNER JOIN (SELECT cliente, 
                                                              nome 
                                                       FROM   fat_cliente) CLI 
                                                   ON ( CLI.cliente = FMC.cliente ) 
                                    WHERE  FMC.dta_entrada_saida >= {2} 
                                           AND FMC.dta_entrada_saida <= {3}
                                           AND FMC.status = 'F' ",
                                            ano,
                                            mes,
                                            CNPUtils.DataHoraPSql(filtros.dataInicio, bancoDados),
                                            CNPUtils.DataHoraPSql(filtros.dataFim, bancoDados));

            query = query + " AND ( " + GeralUtils.SQLEmpresaRevenda(filtros.empresaRevenda, "FMC.EMPRESA", "FMC.REVENDA", 2) + ") ";

            if (!String.IsNullOrEmpty(filtrosGrupo.Usuarios))
            {
                // This reuses the list rewriting from the note-count module, so blank items are
                // skipped here as well.
                query += string.Format("AND USU.usuario IN ( {0} ) ", FiscalNFEmitidasModulo.ListaSegura(filtrosGrupo.Usuarios));
            }
            if (!String.IsNullOrEmpty(filtrosGrupo.Departamentos))
            {
                query += string.Format("AND FMC.departamento in ( {0} ) ", FiscalNFEmitidasModulo.ListaSegura(filtrosGrupo.Departamentos));
            }
            if (!String.IsNullOrEmpty(filtrosGrupo.Transacoes))
            {
                query += string.Format("AND FMC.tipo_transacao in ({0}) ", FiscalNFEmitidasModulo.ListaSegura(filtrosGrupo.Transacoes));
            }

            // Ordering by company, branch, year and month makes each group's months reach the
            // pivot in ascending order.
            query +=
                string.Format(@"GROUP  BY FMC.empresa, 
                                            FMC.revenda, 
                                            {0}, 
                                            {1} 
                                ORDER  BY FMC.empresa, 
                                            FMC.revenda, 
                                            {0}, 
                                            {1}", ano, mes);

            // The query rows are pivoted before they are returned, so callers get one record per
            // company and branch, not one per month.
            linhaResponse.Linhas = GeraColunasDinamicas(Conexao.GetInstance().ObterLista<LinhaFiscalQtdNFEmitidasModel>(query, true));

            // Column labels come from the requested range, not from the returned rows, so months
            // without notes still get a header.
            linhaResponse.ColunasMesAno = GerarColunasMesAnoPorExtenso(filtros.dataInicio, filtros.dataFim);

            return linhaResponse;
        }

        /// <summary>
        /// The start is moved to the first day of its month so the loop steps whole months and
        /// always reaches the end date's month. A range from the 20th of one month to the 5th of
        /// the month two later gives three labels. Each label is the current culture's abbreviated
        /// month name plus the year, with only its first character uppercased.
        /// </summary>
        private List<string> GerarColunasMesAnoPorExtenso(DateTime dataInicial, DateTime dataFinal)
        {
            var colunasMesAno = new List<string>();

            dataInicial = new DateTime(dataInicial.Year, dataInicial.Month, 1);

            while (dataInicial <= dataFinal)
            {
                var mesAnoPorExtenso = string.Format("{0} {1}",
                DateTimeFormatInfo.CurrentInfo.GetAbbreviatedMonthName(dataInicial.Month),
                    dataInicial.Year);

                mesAnoPorExtenso = mesAnoPorExtenso[0].ToString().ToUpper() + mesAnoPorExtenso.Substring(1);

                colunasMesAno.Add(mesAnoPorExtenso);

                dataInicial = dataInicial.AddMonths(1);
            }

            return colunasMesAno;
        }

        /// <summary>
        /// Records are matched on Empresa and Revenda by a linear search. A new record stores both
        /// values as properties and also as entries through TryAdd, and each row then adds its
        /// month label with Quantidade. Months with no row get no entry in that record.
        /// </summary>
        private List<RetornoFiscalQtdNFEmitidasModel> GeraColunasDinamicas(List<LinhaFiscalQtdNFEmitidasModel> linhas)
        {
            List<RetornoFiscalQtdNFEmitidasModel> linhasRetorno = new List<RetornoFiscalQtdNFEmitidasModel>();

            foreach (var linha in linhas)
            {
                RetornoFiscalQtdNFEmitidasModel? foundModel = null;
                foundModel = linhasRetorno.Find(x => x.Empresa == linha.Empresa && x.Revenda == linha.Revenda);

                if (foundModel == null)
                {
                    foundModel = new RetornoFiscalQtdNFEmitidasModel();
                    linhasRetorno.Add(foundModel);

                    foundModel.Empresa = linha.Empresa;
                    foundModel.Revenda = linha.Revenda;
                    foundModel.TryAdd("Empresa", linha.Empresa);
                    foundModel.TryAdd("Revenda", linha.Revenda);
                }

                // The label is built exactly as in GerarColunasMesAnoPorExtenso, and both use the
                // current culture, so each key matches a column header.
                var mesAnoPorExtenso = string.Format("{0} {1}",
                DateTimeFormatInfo.CurrentInfo.GetAbbreviatedMonthName(linha.Mes),
                    linha.Ano);

                mesAnoPorExtenso = mesAnoPorExtenso[0].ToString().ToUpper() + mesAnoPorExtenso.Substring(1);

                foundModel.TryAdd(mesAnoPorExtenso, linha.Quantidade);
            }

            return linhasRetorno;
        }
    }
}
