/*
 * Computes quality-control rework figures for one empresa over a date range, optionally limited to
 * the comma-separated request.Revendas list. PreparaIndiceRetrabalho returns the share of orders
 * counted as rework for the range and for the month before. PreparaMotivosIncidenciaRetrabalho
 * splits rework by GER_MOTIVO description into pie-chart data through FuncoesDashboard, and
 * RetornaDuploClique lists the checklist items behind those figures. The first two methods choose
 * their SQL by whether the brand of request.Revenda, read through GerRevendaModulo, is "RENNOTIA".
 * Every query binds the start and end dates after passing them through PrimeiraHora and
 * UltimaHora.
 */
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo.FichaSeguimento;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Geral;
using System;
using System.Collections.Generic;
using System.Linq;
using MelveLin.DTO.Models.Oficina.Gestao;
using MelveLin.DTO.Results.Fabrica.RENNOTIA;
using MelveLin.Geral.Modulos;
using MelveLin.Utils.Model;

namespace MelveLin.Oficina.Modulo.Gestao
{
    public class GestaoControleQualidadeModulo : BaseModulo
    {
        /// <summary>
        /// Computes two rates as whole-percent strings: PercentualPeriodoAtual for the requested
        /// dates and PercentualPeriodoAnterior for the same dates moved back one month. Each runs
        /// the brand's count query and divides TotalNOk by Total with integer arithmetic. It keeps
        /// "0%" when the query returns nothing, when Total is zero or when the rate truncates to
        /// zero; for example, 7 of 30 orders gives 700 / 30 = 23, so "23%".
        /// </summary>
        public ResultadoIndiceTrabalho PreparaIndiceRetrabalho(RequestIncidenciaRetrabalho request)
        {
            int percentual = 0;
            ResultadoIndiceTrabalho response = new ResultadoIndiceTrabalho();
            response.PercentualPeriodoAtual = "0%";
            string sql;

            List<string> listaIdRevendas = new List<string>();
            // Split runs before any IsNullOrEmpty check, so a null Revendas throws a
            // NullReferenceException here. An empty string yields one empty entry, which is bound
            // but unused because the IN filter is then not added.
            listaIdRevendas = request.Revendas.Split(",").ToList();

            // The brand comes from the single request.Revenda while the counts filter by the
            // request.Revendas list, so one brand decides the query for every revenda listed.
            string marca = new GerRevendaModulo().ObterMarca(request.Empresa, request.Revenda);

            // For the "RENNOTIA" brand, an order counts as rework when a request with the same contact
            // is flagged NOVO_DEFEITO = 'S', and orders are dated by emission. For other brands,
            // an order counts when the checklist view has an item with SITUACAO 'N', and orders
            // are dated by the end of quality control.
            if (CNPMarcas.VerificaMarca(marca, "RENNOTIA"))
            {
                // COUNT ignores the nulls the CASE gives for orders without a flagged request, so
                // TotalNOk counts only orders with one. Each order is counted once, however many
                // requests match it.
                sql = $@" select count (*) as Total,
                                 count (case
                                        when (OS.CONTATO is not null) then 1
                                        else null
                                        end) as TotalNOk
                                  from OFI_ORDEM_SERVICO OOS
								  left join (select distinct EMPRESA, REVENDA, CONTATO
								  from OFI_SOLICITACAO
								  where NOVO_DEFEITO = 'S') OS on
								  (OS.EMPRESA = OOS.EMPRESA
								  and OS.REVENDA = OOS.REVENDA
								  and OS.CONTATO = OOS.CONTATO)
                                 where OOS.DTA_EMISSAO between :dtaInicio
                                                           and :dtaFim
                                   and OOS.EMPRESA = :empresa ";

                // Without revendas the IN filter is left out and every revenda of the empresa is
                // counted.
                if (!string.IsNullOrEmpty(request.Revendas))
                {
                    sql += $@" and OOS.REVENDA in :revendas " ;
                }
            }
            else
            {
                sql = $@" select count(*) as Total,
                                 count(case 
                                       when (A.NRO_OS is not null) then 1
                                       else null
                                   end) AS TotalNOk
                                  from OFI_ORDEM_SERVICO OS
                                  left join VWB_MOB_CHECKLIST_CQ_OS_ITEM A on
                                    (A.EMPRESA = OS.EMPRESA
                                     and A.REVENDA = OS.REVENDA
                                     and A.NRO_OS = OS.NRO_OS
                                     and A.SITUACAO = 'N')
                                   where OS.DTA_FINAL_CQ between :dtaInicio
                                                             and :dtaFim
                                     and OS.EMPRESA = :empresa ";

                if (!string.IsNullOrEmpty(request.Revendas))
                {
                    sql += $@" and OS.REVENDA in :revendas " ;
                }
            }
            
            // Reads one row with Total and TotalNOk for the requested dates, with the time dropped
            // before PrimeiraHora and UltimaHora are applied.
            var resultado = DbContext.Obter<ResultadoSqlRetrabalho>(sql,
                new
                {
                    empresa = request.Empresa,
                    revendas = listaIdRevendas,
                    dtaInicio = request.DtaInicio.Date.PrimeiraHora(),
                    dtaFim = request.DtaFim.Date.UltimaHora()
                });

            // A null row leaves percentual at 0, and the Total > 0 test keeps the division from
            // running with a zero divisor.
            if (resultado is not null)
            {
                if (resultado.Total > 0)
                {
                    // Multiplying before dividing keeps whole-percent precision, and the result is
                    // truncated, not rounded.
                    percentual = ((int)resultado.TotalNOk * 100) / (int)resultado.Total;
                }
            }
            

            if (percentual > 0)
            {
                response.PercentualPeriodoAtual = percentual + "%";
            }
            
            // percentual is reused for the earlier period and must be reset here. Otherwise a null
            // or zero-total result there would copy the current rate into
            // PercentualPeriodoAnterior.
            percentual = 0;
            response.PercentualPeriodoAnterior = "0%";

            // The brand choice and queries are the same as above; only the dates bound below
            // differ.
            if (CNPMarcas.VerificaMarca(marca, "RENNOTIA"))
            {
                sql = $@" select count (*) as Total,
                                 count (case
                                        when (OS.CONTATO is not null) then 1
                                        else null
                                        end) as TotalNOk
                                  from OFI_ORDEM_SERVICO OOS
								  left join (select distinct EMPRESA, REVENDA, CONTATO
								  from OFI_SOLICITACAO
								  where NOVO_DEFEITO = 'S') OS on
								  (OS.EMPRESA = OOS.EMPRESA
								  and OS.REVENDA = OOS.REVENDA
								  and OS.CONTATO = OOS.CONTATO)
                                 where OOS.DTA_EMISSAO between :dtaInicio
                                                           and :dtaFim
                                   and OOS.EMPRESA = :empresa ";

                if (!string.IsNullOrEmpty(request.Revendas))
                {
                    sql += $@" and OOS.REVENDA in :revendas ";
                }
            }
            else
            {
                // This is the same checklist query as in the first period, built by concatenation,
                // and the spaces at the piece edges keep the SQL words apart.
                sql = $"select count(*) as Total," +
                                 " count(case " +
                                       " when (A.NRO_OS is not null) then 1 " +
                                       " else null " +
                                   " end) AS TotalNOk " +
                                  " from OFI_ORDEM_SERVICO OS" +
                                  " left join VWB_MOB_CHECKLIST_CQ_OS_ITEM A on" +
                                    " (A.EMPRESA = OS.EMPRESA " +
                                     " and A.REVENDA = OS.REVENDA" +
                                     " and A.NRO_OS = OS.NRO_OS" +
                                     " and A.SITUACAO = 'N')" +
                                   " where OS.DTA_FINAL_CQ between :dtaInicio " +
                                                             " and :dtaFim" +
                                     " and OS.EMPRESA = :empresa ";

                if (!string.IsNullOrEmpty(request.Revendas))
                {
                    sql += " and OS.REVENDA in :revendas";
                }
            }            
            

            // Both ends move back one month. AddMonths clamps to the last day of a shorter month,
            // so a range ending on the 31st ends on that earlier month's last day.
            resultado = DbContext.Obter<ResultadoSqlRetrabalho>(sql,
                new
                {
                    empresa = request.Empresa,
                    revendas = listaIdRevendas,
                    dtaInicio = request.DtaInicio.Date.AddMonths(-1).PrimeiraHora(),
                    dtaFim = request.DtaFim.Date.AddMonths(-1).UltimaHora()
                });

            if(resultado is not null)
            {
                if (resultado.Total > 0)
                {
                    percentual = ((int)resultado.TotalNOk * 100) / (int)resultado.Total;
                }
            }

            if (percentual > 0)
            {
                response.PercentualPeriodoAnterior = percentual + "%";
            }

            return response;
        }

        /// <summary>
        /// Counts rework by GER_MOTIVO description for the requested dates and turns each count
        /// into its whole-percent share of the sum for a pie chart. Shares are truncated, so they
        /// need not add to 100: counts 5, 3 and 1 give a sum of 9 and shares of 55, 33 and 11.
        /// </summary>
        public GraficoIndicesRetrabalho PreparaMotivosIncidenciaRetrabalho(RequestIncidenciaRetrabalho request)
        {
            int totalRetrabalho = 0;
            int seqGrafico = 0;
            string sql;

            var marca = new GerRevendaModulo().ObterMarca(request.Empresa, request.Revenda);

            // When the query gives null, Totais and ListaIdGrafico are returned as created here.
            GraficoIndicesRetrabalho motivos = new GraficoIndicesRetrabalho()
            {
                Totais = new EstruturaGrafico(),
                ListaIdGrafico = new List<string>(),
            };

            List<string> listaIdRevendas = new List<string>();
            // This is the same Split as in PreparaIndiceRetrabalho, so a null Revendas throws here
            // too.
            listaIdRevendas = request.Revendas.Split(",").ToList();

            // The RENNOTIA query counts OFI_SOLICITACAO rows that have a MOTIVO_RETRABALHO, joined
            // to orders by CONTATO and dated by emission. The other query counts checklist items,
            // dated by DTA_FINAL_CQ.
            if (CNPMarcas.VerificaMarca(marca, "RENNOTIA"))
            {
                sql = $@"select count(*) as Total,
                                GM.DES_MOTIVO as Descricao
                           from OFI_SOLICITACAO OSOL
                          inner join GER_MOTIVO GM on (GM.EMPRESA = OSOL.EMPRESA
                                                  and GM.REVENDA = OSOL.REVENDA
                                                  and GM.MOTIVO = OSOL.MOTIVO_RETRABALHO)
                          inner join OFI_ORDEM_SERVICO OOS on (OOS.EMPRESA = OSOL.EMPRESA
                                                          and OOS.REVENDA = OSOL.REVENDA
                                                          and OOS.CONTATO = OSOL.CONTATO)
                          where OOS.DTA_EMISSAO between :dtaInicio
                                                    and :dtaFim
                            and OSOL.EMPRESA = :empresa ";

                if (!string.IsNullOrEmpty(request.Revendas))
                {
                    sql += $@"   and OSOL.REVENDA in :revendas";
                }

                // Requests with no reason are left out. Rows are grouped by description and
                // ordered by count, highest first, since position 1 is Total.
                sql += $@"   and OSOL.MOTIVO_RETRABALHO is not NULL
                          group by GM.DES_MOTIVO
                          order by 1 desc";
            }
            else
            {
                sql = $"select count(*) as Total," +
                                $" GM.DES_MOTIVO as Descricao" +
                           " from VWB_MOB_CHECKLIST_CQ_OS_ITEM A" +
                          " inner join OFI_ORDEM_SERVICO OS on" +
                                " (OS.EMPRESA = A.EMPRESA" +
                            " and OS.REVENDA = A.REVENDA" +
                            " and OS.NRO_OS = A.NRO_OS)" +
                          " inner join GER_MOTIVO GM on" +
                                " (GM.EMPRESA = A.EMPRESA" +
                            " and GM.REVENDA = A.REVENDA" +
                            " and GM.MOTIVO = A.MOTIVO_RETRABALHO)" +
                          " where OS.DTA_FINAL_CQ between :dtaInicio" +
                                                    " and :dtaFim" +
                            " and OS.EMPRESA = :empresa ";

                if (!string.IsNullOrEmpty(request.Revendas))
                {
                    sql += $@"   and OS.REVENDA in :revendas";
                }

                // Only checklist items with SITUACAO 'N' are counted here, the same rule used for
                // the rate of non-RENNOTIA brands.
                sql += $@"   and A.SITUACAO = 'N'
                           group by GM.DES_MOTIVO
                           order by 1 DESC";
            }

            var motivo = DbContext.ObterLista<ResultadoSqlDescricao>(sql,
                (new
                {
                    empresa = request.Empresa,
                    revendas = listaIdRevendas,
                    dtaInicio = request.DtaInicio.Date.PrimeiraHora(),
                    dtaFim = request.DtaFim.Date.UltimaHora()
                }));


            if (motivo != null)
            {
                foreach (var n in motivo)
                {
                    // Total is nullable in the model, but count(*) always yields a number, so
                    // Value is read directly.
                    totalRetrabalho += n.Total.Value;
                }

                var resultadoFinal = new ResultadosParaGrafico() { Percentual = null, Descricao = null };
                resultadoFinal.Percentual = new List<int>();
                resultadoFinal.Descricao = new List<string>();

                foreach (var l in motivo)
                {
                    // If any row has a Total above zero, the sum is positive, so the division only
                    // runs with a non-zero divisor, and zero-count rows get 0.
                    resultadoFinal.Percentual.Add(l.Total > 0 ? (l.Total.Value * 100 / totalRetrabalho) : 0);
                    resultadoFinal.Descricao.Add(l.Descricao);
                }

                // The shares go into a single series, converted to decimal for DadosGraficoModel.
                List<decimal> dsPercentuais = new List<decimal>();

                DadosGraficoModel dataset = new DadosGraficoModel();
                dataset.Dataset = new List<List<decimal>>();
                dataset.labels = new List<string>();
                dataset.TipoGrafico = "pie";
                dataset.LabelsChave = new List<string>();

                if (resultadoFinal is not null)
                {
                    foreach (int dsPercentual in resultadoFinal.Percentual)
                    {
                        dsPercentuais.Add(dsPercentual);
                    }

                    dataset.Dataset.Add(dsPercentuais);
                    // There is only one series, so a single key names it.
                    dataset.LabelsChave.Add("Motivos de Incidências de Retrabalho");

                    foreach (var labels in resultadoFinal.Descricao)
                    {
                        dataset.labels.Add(labels);
                        // Ids run "1", "2" and so on in label order, one per description, so the
                        // n-th id matches the n-th slice.
                        seqGrafico++;
                        motivos.ListaIdGrafico.Add(seqGrafico.ToString());
                    }

                    // MontaDadosGrafico turns the dataset into the chart object that is stored in
                    // Totais.Grafico.
                    var result = new FuncoesDashboard().MontaDadosGrafico(dataset);
                    motivos.Totais.Grafico = result;
                    motivos.Totais.TipoGrafico = "pie";
                }
            }            

            return motivos;
        }

        /// <summary>
        /// Lists each checklist item with SITUACAO 'N' whose order closed quality control in the
        /// range, giving the order number, the mechanic's name and the reason description. Unlike
        /// the two methods above, it checks no brand and always queries the checklist view.
        /// </summary>
        public List<RetornaDuploClique> RetornaDuploClique(RequestDuploClique request)
        {
            List<string> listaIdRevendas = new List<string>();
            // Split runs before the IsNullOrEmpty check below, so a null Revendas throws here.
            listaIdRevendas = request.Revendas.Split(",").ToList();

            // The inner join with GER_MOTIVO drops items whose MOTIVO_RETRABALHO has no matching
            // reason. The scalar subquery gives a null Produtivo when no OFI_MECANICO row matches.
            string sql = $@" SELECT OS.NRO_OS as Os, 
                                (SELECT NOME from OFI_MECANICO OM
                                where OM.EMPRESA = A.EMPRESA
                                    and OM.REVENDA = A.REVENDA
                                    and OM.MECANICO = A.MECANICO) as Produtivo,
                                GM.DES_MOTIVO DesMotivo
                           from VWB_MOB_CHECKLIST_CQ_OS_ITEM A
                          inner join OFI_ORDEM_SERVICO OS on (OS.EMPRESA = A.EMPRESA and
                                                              OS.REVENDA = A.REVENDA and
                                                              OS.NRO_OS = A.NRO_OS)
                            inner join GER_MOTIVO GM on (GM.EMPRESA = A.EMPRESA and 
                                                         GM.REVENDA = A.REVENDA and
                                                         GM.MOTIVO = A.MOTIVO_RETRABALHO)
                            where OS.DTA_FINAL_CQ between :dtaInicio and :dtaFim
                              and OS.EMPRESA = :empresa ";

            if (!string.IsNullOrEmpty(request.Revendas))
            {
                sql += $@" and OS.REVENDA IN :revendas ";
            }

            sql += $@" and A.SITUACAO = 'N' ";

        var resultadoConsulta = DbContext.ObterLista<RetornaDuploClique>(sql, new
            {
                empresa = request.Empresa,
                revendas = listaIdRevendas,
                dtaInicio = request.DtaInicio.Date.PrimeiraHora(),
                dtaFim = request.DtaFim.Date.UltimaHora()
            });


            return resultadoConsulta;
        }
    }
}
