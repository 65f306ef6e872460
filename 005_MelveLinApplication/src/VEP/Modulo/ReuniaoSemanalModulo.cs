/*
 * Builds the figures for a salesperson's weekly meeting screen. These are a header summary, four
 * tables (revenue, gross profit, contacts, average ticket) and four line charts on the same
 * themes. Each public entry point follows the same chain. CalculaDatasEDias weighs the
 * salesperson's calendar into working days. ObjetivosVendasVendedor turns monthly goals into daily
 * ones. VendasMesVendedor and buscaContatosVendedor read invoices and contacts per day, and
 * CalculaMediaEPerformance compares realized values against goals. The class keeps no state of its
 * own: every helper queries again through the inherited DbContext, so one request runs the
 * calendar queries several times. SQL text is built by string interpolation, with separate SQL
 * Server and Oracle fragments chosen by DbContext.IsSqlServer().
 */
using MelveLin.DTO.Models.VEP;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Extensions;
using MelveLin.DTO.Results.Fabrica.RENNOTIA;
using System.Collections.Generic;
using System;
using MelveLin.Utils;
using MelveLin.Gerencial.Modulos.PecasPe;
using MelveLin.DTO.Models.Gerencial.Pecas;
using System.Linq;
using MelveLin.DTO.Models.Gerencial;
using MelveLin.Utils.Geral;
using MelveLin.Utils.Model;

namespace MelveLin.Application.VEP.Modulo
{
    /// <summary>
    /// The public methods are independent entry points taking company, branch, salesperson and a
    /// reference date. None relies on another having run first, since each recomputes its calendar,
    /// goals and sales from the database.
    /// </summary>
    public class ReuniaoSemanalModulo : BaseModulo
    {
        /// <summary>
        /// Assembles the meeting header from the branch display name, the salesperson name, the
        /// month name of DataProcessamento and the working-day figures. It reads DataProcessamento,
        /// whereas the table and chart methods read DataCalculo from a different request type.
        /// </summary>
        public ReuniaoSemanalModel ObtemResumoReuniaoSemanal(RequestListaVendedoresPesquisaModel request)
        {
            var resumoReuniao = new ReuniaoSemanalModel();

            // Empresa and Revenda are written into the SQL text as literals to select the
            // GER_REVENDA row for that company and branch; Obter<string> maps its NOME_FANTASIA
            // column.
            var sqlConsultaConcessionaria = $@"select NOME_FANTASIA
                            from GER_REVENDA
                            where EMPRESA = {request.Empresa}
                            AND REVENDA = {request.Revenda}";

            #region Obtem dados do resumo
            resumoReuniao.Concessionaria = DbContext.Obter<string>(sqlConsultaConcessionaria);


            // Looks up the salesperson's display name in FAT_VENDEDOR by the same company and
            // branch keys plus the salesperson code.
            var sqlConsultaVendedor = $@" select NOME from FAT_VENDEDOR where EMPRESA = {request.Empresa} and REVENDA = {request.Revenda} and VENDEDOR = {request.Vendedor}";

            resumoReuniao.Vendedor = DbContext.Obter<string>(sqlConsultaVendedor);

            resumoReuniao.MesAtual = request.DataProcessamento.NomeMes();

            #endregion

            // The working-day counts come from the salesperson's own calendar rows, so two
            // salespeople in the same branch can get different figures for the same date.
            var datasDias = CalculaDatasEDias(request.Empresa, request.Revenda, request.Vendedor, request.DataProcessamento);

            resumoReuniao.DiasUteis = datasDias.DiasUteis;
            resumoReuniao.DiasUteisPassados = datasDias.DiasUteisPassados;
            resumoReuniao.TempoUtilMes = datasDias.TempoUtilMes;
            // DataDeCalculo reports the end-of-week date computed inside CalculaDatasEDias, not
            // the requested date, with its time part dropped.
            resumoReuniao.DataDeCalculo = datasDias.DataCalculo.Date;
            return resumoReuniao;
        }

        /// <summary>
        /// Derives every calendar figure the meeting uses from one reference date. The week end is
        /// five days past the Monday-based week start, which is a Saturday when that start is a
        /// Monday. DiasUteis covers the whole month containing that week end. DiasUteisPassados
        /// runs from the first day of dataCalculo's month to the week end. Days in that span that
        /// weigh zero are listed as non-working, so the sales and contact queries can exclude them.
        /// </summary>
        private ReturnDiasUteis CalculaDatasEDias(int Empresa, int Revenda, long? Vendedor, DateTime dataCalculo)
        {
            var returnDiasUteis = new ReturnDiasUteis();
            var UltimoDiaMes = dataCalculo.UltimoDia();
            // Example: if InicioDaSemana returns day 10, this yields day 15. When the week crosses
            // into the next month, the week end belongs to that next month, and the month-long
            // count below measures that month instead.
            var SextaFeiraDaSemana = dataCalculo.InicioDaSemana(DayOfWeek.Monday).AddDays(5);
            // Month-long weighted count bounded by PrimeiroDia and UltimoDia of the week-end date,
            // so half days contribute 0.5 each.
            var diasUteis = DiasUteis(Empresa, Revenda, Vendedor, SextaFeiraDaSemana.PrimeiroDia(), SextaFeiraDaSemana.UltimoDia());
            var diaInicial = dataCalculo.PrimeiroDia();
            // Elapsed working days from the first of the reference month through the week end,
            // inclusive, since the calendar query uses BETWEEN.
            var diasUteisPassados = DiasUteis(Empresa, Revenda, Vendedor, diaInicial, SextaFeiraDaSemana);
            returnDiasUteis.DiasUteisPassados = diasUteisPassados;

            var diasNaoUteis = new System.Collections.Generic.List<string>();
            // Walks day by day from the first of the month to the week end and stops early if the
            // walk leaves the month. Each day issues its own calendar query, so this loop costs up
            // to one query per day. A day with no calendar row, or with a type other than N, 1 or
            // 2, weighs 0 and is marked non-working.
            for (var dia = diaInicial; System.DateTime.Compare(dia, SextaFeiraDaSemana) <= 0 && dia.Month == diaInicial.Month; dia = dia.AddDays(1))
            {
                // The single-day weight is passed to IsEqual with zero and a 0.000001 tolerance
                // argument rather than compared with ==, because it is a double built from 0.5 and
                // 1 increments.
                if (DiasUteis(Empresa, Revenda, Vendedor, dia, dia).IsEqual(0d, 0.000001f))
                    diasNaoUteis.Add(dia.Date.Day.ToString());
            }
            // Builds a comma list of day numbers for an SQL NOT IN clause; days 1, 7 and 8 give 1
            // ,7 ,8 , before trimming.
            foreach (var dia in diasNaoUteis)
            {
                returnDiasUteis.DiasNaoUteisText += dia + " ,";
            }
            // TrimEnd strips every trailing comma and space, turning 1 ,7 ,8 , into 1 ,7 ,8. SQL
            // accepts that inside NOT IN because whitespace around the commas does not matter.
            returnDiasUteis.DiasNaoUteisText = returnDiasUteis.DiasNaoUteisText.TrimEnd(new char[] { ',', ' ' });

            returnDiasUteis.DiasUteis = diasUteis;
            // Percentage of the month's working time already elapsed. Example: 10 elapsed and 22
            // total gives 1000 / 22 = 45.45, rounded to 45; Math.Round on a double rounds halves
            // to the even neighbour. A month without working days yields 0 instead of dividing by
            // zero.
            returnDiasUteis.TempoUtilMes = diasUteis > 0 ? Math.Round((diasUteisPassados * 100) / diasUteis) : 0;
            // Callers test this count to decide whether to append the NOT IN filter, since an
            // empty list would produce invalid SQL.
            returnDiasUteis.DiasNaoUteis = diasNaoUteis.Count;
            // Carries the week end, not the input date, back to the callers.
            returnDiasUteis.DataCalculo = SextaFeiraDaSemana;
            return returnDiasUteis;
        }

        /// <summary>
        /// Calcula os dias úteis seguindo o calendario_vendedor
        /// Regras:
        /// - 1 e 2 contam como meio dia útil
        /// - N é um dia util normal
        /// </summary>
        private double DiasUteis(int Empresa, int Revenda, long? Vendedor, DateTime DataInicial, DateTime DataFinal)
        {
            double diasUteis = 0;
            double meioDiaUtil = 0.5;
            // Both date bounds are rendered into the SQL by DataPSql, which receives the engine
            // name. Both go through .Date, so time parts of the inputs never narrow the range.
            var DBBanco = DbContext.IsSqlServer() ? "SQLSERVER" : "ORACLE";
            #region [Calcula resumo de dias uteis]

            var sqlCalendarioVendedor = $@" SELECT DTA_CALENDARIO as DataCalendario,
                                   TIPO_DA_DATA as TipoData
                              FROM GER_CALENDARIO_VENDEDOR
                             WHERE EMPRESA = {Empresa}
                               and REVENDA = {Revenda}
                               and VENDEDOR = {Vendedor}
                               and DTA_CALENDARIO BETWEEN {DataInicial.Date.DataPSql(DBBanco)}
                               and {DataFinal.Date.DataPSql(DBBanco)}
                               order by DTA_CALENDARIO";
            var calendarioVendedor = DbContext.ObterLista<RetornoCalendario>(sqlCalendarioVendedor);
            // No calendar rows means no working time. A salesperson without a calendar for the
            // period gets 0, which marks every day non-working in CalculaDatasEDias and makes the
            // guarded averages report 0.
            if (calendarioVendedor.Count == 0)
                diasUteis = 0;
            else
            {
                foreach (var calendario in calendarioVendedor)
                {
                    // Other TipoData values add nothing. Example: rows N, N, 1 and one with any
                    // other code weigh 1 + 1 + 0.5 + 0 = 2.5.
                    if (calendario.TipoData == '1' || calendario.TipoData == '2')
                        diasUteis += meioDiaUtil;
                    else if (calendario.TipoData == 'N')
                        diasUteis += 1;
                }
            }

            #endregion

            return diasUteis;
        }

        /// <summary>
        /// Revenue table. The realized total and daily average come from the sales rows, the goals
        /// from ObjetivosVendasVendedor, and the percentages from CalculaMediaEPerformance. The
        /// flag is set to true there, so the profit branch is skipped.
        /// </summary>
        public TabelaFaturamento ReuniaoSemanalFaturamento(RequestModel request)
        {
            TabelaFaturamento model = new TabelaFaturamento();
            var datasDias = CalculaDatasEDias(request.Empresa, request.Revenda, request.Vendedor, request.DataCalculo);
            var objetivo = ObjetivosVendasVendedor(request);
            // Sales run from the first of the month to six days past the week start and skip the
            // non-working days found by CalculaDatasEDias.
            var vendas = VendasMesVendedor(request, datasDias.DiasNaoUteis, datasDias.DiasNaoUteisText);
            MediaEPerformance mediaPerformance = CalculaMediaEPerformance(request, request.Usuario, true);

            double valorDia = 0;
            foreach (var venda in vendas)
            {
                valorDia += venda.ValorDia;
            }

            // A net total of zero or below, which happens when returns outweigh sales, reports 0
            // for both fields. Example: 12500.40 realized over 7.5 elapsed working days gives a
            // daily average of 1666.72.
            if (valorDia > 0)
            {
                model.RealizadosMes = Math.Round(valorDia, 2);
                model.MediaDiaria = datasDias.DiasUteisPassados > 0 ? Math.Round(valorDia / datasDias.DiasUteisPassados, 2) : 0;
            }
            else
            {
                model.RealizadosMes = 0;
                model.MediaDiaria = 0;
            }

            model.ObjetivoXDia = objetivo.ObjetivoDiarioFaturamento;
            model.ObjetivoMes = objetivo.ObjetivoMensalFaturamento;

            model.PerformanceMes = mediaPerformance.PerformanceMesFaturamento;
            model.PerformanceDiaria = mediaPerformance.PerformanceDiariaFaturamento;

            return model;
        }

        /// <summary>
        /// Profit table. It passes false, so CalculaMediaEPerformance also fills the profit, margin
        /// and ticket fields from the management parts-sales query. The values shown come from that
        /// result and from the monthly profit goal.
        /// </summary>
        public TabelaRentabilidade ReuniaoSemanalRentabilidade(RequestModel request)
        {
            TabelaRentabilidade model = new TabelaRentabilidade();
            var datasDias = CalculaDatasEDias(request.Empresa, request.Revenda, request.Vendedor, request.DataCalculo);
            var objetivo = ObjetivosVendasVendedor(request);
            var vendas = VendasMesVendedor(request, datasDias.DiasNaoUteis, datasDias.DiasNaoUteisText);
            MediaEPerformance mediaPerformance = CalculaMediaEPerformance(request, request.Usuario, false);

            double valorDia = 0;
            foreach (var venda in vendas)
            {
                valorDia += venda.ValorDia;
            }

            // MargemDesejada is the stored percentage goal rounded to two decimals; MargemAtual is
            // profit as a percentage of realized revenue.
            model.MargemDesejada = objetivo.MargemDesejadaLucro;
            model.MargemAtual = mediaPerformance.MargemAtualLucro;

            model.PerfomanceDiaria = mediaPerformance.PerformanceDiariaLucro;
            model.PerformanceMes = mediaPerformance.PerformanceMesLucro;

            // RealizadoMes is the month-to-date profit summed from the management query, not the
            // sales total.
            model.RealizadoMes = mediaPerformance.RentabilidadeLucro;
            model.MediaDiaria = mediaPerformance.MediaDiariaLucro;
            model.MetaMes = objetivo.ObjetivoMensalLucro;
            model.MetaDia = objetivo.ObjetivoDiarioLucro;

            return model;
        }

        /// <summary>
        /// Contacts table: the daily contact goal against the current average of active contacts
        /// per elapsed working day. The contact average is computed in both modes, so passing true
        /// avoids running the profit query.
        /// </summary>
        public TabelaContatos ReuniaoSemanalContatos(RequestModel request)
        {
            TabelaContatos model = new TabelaContatos();
            CalculaDatasEDias(request.Empresa, request.Revenda, request.Vendedor, request.DataCalculo);
            var objetivo = ObjetivosVendasVendedor(request);
            MediaEPerformance mediaPerformance = CalculaMediaEPerformance(request, request.Usuario, true);

            model.MetaDiaria = objetivo.ObjetivoDiarioContato;
            model.MediaAtual = mediaPerformance.MediaAtualContato;

            return model;
        }

        /// <summary>
        /// Reuses the TabelaContatos shape: MetaDiaria holds the ticket goal and MediaAtual the
        /// realized revenue per net invoice. It needs false because the ticket average is only
        /// filled inside the profit branch.
        /// </summary>
        public TabelaContatos ReuniaoSemanalTicket(RequestModel request)
        {
            TabelaContatos model = new TabelaContatos();
            CalculaDatasEDias(request.Empresa, request.Revenda, request.Vendedor, request.DataCalculo);
            var objetivo = ObjetivosVendasVendedor(request);
            MediaEPerformance mediaPerformance = CalculaMediaEPerformance(request, request.Usuario, false);

            model.MetaDiaria = objetivo.ObjetivoDiarioTicket;
            model.MediaAtual = mediaPerformance.MediaAtualTicket;

            return model;
        }



        /// <summary>
        /// Reads the salesperson's calendar rows for the whole month of DataCalculo, with a weekday
        /// name per row. The weekday number comes from DATEPART on SQL Server and TO_CHAR with D on
        /// Oracle. Both follow session settings (DATEFIRST and the NLS territory), so 1 maps to
        /// Domingo only where the week starts on Sunday.
        /// </summary>
        private List<CalendarioVendedor> CalendarioVendedor(RequestModel request)
        {
            var sqlServer = DbContext.IsSqlServer();
            var DBBanco = sqlServer ? "SQLSERVER" : "ORACLE";
            var sql = $@"Select GCV.EMPRESA as Empresa,
                                  GCV.REVENDA as Revenda,
                                  GCV.DTA_CALENDARIO as DtaCalendario,
                                  GCV.VENDEDOR as Vendedor,
                                  GCV.TIPO_DA_DATA as TipoData,
                                  {(sqlServer ? @" CASE DATEPART(w, GCV.DTA_CALENDARIO) 
                                                        WHEN 1 THEN 'Domingo'
                                                        WHEN 2 THEN 'Segunda-feira'
                                                        WHEN 3 THEN 'Terça-feira'
                                                        WHEN 4 THEN 'Quarta-feira'
                                                        WHEN 5 THEN 'Quinta-feira'
                                                        WHEN 6 THEN 'Sexta-feira'
                                                        WHEN 7 THEN 'Sábado'
                                                        END DiaDaSemana," : @" CASE TO_CHAR(DTA_CALENDARIO, 'D') 
                                                        WHEN '1' THEN 'Domingo'
                                                        WHEN '2' THEN 'Segunda-feira'
                                                        WHEN '3' THEN 'Terça-feira'
                                                        WHEN '4' THEN 'Quarta-feira'
                                                        WHEN '5' THEN 'Quinta-feira'
                                                        WHEN '6' THEN 'Sexta-feira'
                                                        WHEN '7' THEN 'Sábado'
                                                        END DiaDaSemana,")}
                                  GCV.ULTIMO_DIA as UltimoDia,
                                  GCV.TIPO_FERIADO as TipoFeriado,
                                  GCV.OBSERVACAO as Observacao
                             from GER_CALENDARIO_VENDEDOR GCV
                            where GCV.EMPRESA = {request.Empresa}
                              AND GCV.REVENDA = {request.Revenda}
                              AND GCV.VENDEDOR = {request.Vendedor}
                              AND GCV.DTA_CALENDARIO BETWEEN {request.DataCalculo.PrimeiroDia().DataPSql(DBBanco)}
                              AND {request.DataCalculo.UltimoDia().DataPSql(DBBanco)}";
            return DbContext.ObterLista<CalendarioVendedor>(sql);
        }

        private List<VendasMesVendedor> VendasMesVendedor(RequestModel request, int diasNaoUteis, string diasNaoUteisTexto)
        {
            var sqlServer = DbContext.IsSqlServer();
            var DBBanco = sqlServer ? "SQLSERVER" : "ORACLE";
            // The string stops inside the subquery's WHERE clause. The optional non-working-day
            // filter is appended there, and the text added afterwards closes the subquery with its
            // GROUP BY and the NOTAS alias, so this order of concatenation must be kept.
            var sql = $@"SELECT FNV.VENDEDOR as Vendedor,
                                  NOTAS.DIA as Dia,
                                  SUM(NOTAS.VAL_VENDA) as ValorDia,
                                  SUM(NOTAS.QTD) as NotasDia
                                FROM FAT_NOTAS_VENDEDOR FNV
                                inner join (SELECT (CASE WHEN FTT.TIPO = 'S' 
                                                         THEN (FMC.TOT_NOTA_FISCAL - COALESCE(FMC.VALDESCONTO, 0 )) 
                                                         ELSE (FMC.TOT_NOTA_FISCAL - COALESCE(FMC.VALDESCONTO, 0 )) * -1 END) VAL_VENDA,
                                                   (CASE WHEN FTT.TIPO = 'S'
                                                         THEN 1
                                                         ELSE -1 END) QTD, 
                                                         {(sqlServer ? @" DAY(FMC.DTA_ENTRADA_SAIDA) DIA, " : @" TO_CHAR(FMC.DTA_ENTRADA_SAIDA, 'dd') DIA, ")}
                                  FMC.EMPRESA,
                                  FMC.REVENDA,
                                  FMC.NUMERO_NOTA_FISCAL,
                                  FMC.SERIE_NOTA_FISCAL,
                                  FMC.TIPO_TRANSACAO,
                                  FMC.CONTADOR
                               FROM FAT_MOVIMENTO_CAPA FMC,
                                    FAT_MOVIMENTO_ITEM FMI,
                                    FAT_TIPO_TRANSACAO FTT
                                WHERE FMC.EMPRESA = FMI.EMPRESA
                                  AND FMC.REVENDA = FMI.REVENDA
                                  AND FMC.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL 
                                  AND FMC.SERIE_NOTA_FISCAL = FMI.SERIE_NOTA_FISCAL
                                  AND FMC.TIPO_TRANSACAO = FMI.TIPO_TRANSACAO
                                  AND FMC.CONTADOR = FMI.CONTADOR
                                  AND FMC.EMPRESA = {request.Empresa}
                                  AND FMC.REVENDA = {request.Revenda}
                                  AND FMC.STATUS = 'F'
                                  AND FTT.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO
                                  AND ((FTT.TIPO = 'S' 
                                  AND FTT.SUBTIPO_TRANSACAO IN ('N', 'I')) 
                                   OR (FTT.TIPO = 'E' 
                                  AND FTT.SUBTIPO_TRANSACAO = 'D')) ";
            // Appended only when there are non-working days, because an empty NOT IN list is a
            // syntax error. Example: with text 1 ,7 ,8 the SQL Server clause becomes
            // DAY(FMC.DTA_ENTRADA_SAIDA) not in (1 ,7 ,8).
            if (diasNaoUteis > 0)
            {
                if (sqlServer)
                {
                    sql = sql + @" AND DAY(FMC.DTA_ENTRADA_SAIDA) ";
                }
                else
                {
                    sql = sql + @" AND TO_CHAR(FMC.DTA_ENTRADA_SAIDA, 'dd') ";
                }
                sql = sql + @" not in (" + diasNaoUteisTexto + @")";
            }
            // The upper bound is six days after the week start, one day beyond the end used for
            // working days. The outer grouping sums signed values per salesperson and day: sales
            // of 1000 and 500 plus a return of 200 on day 5 give ValorDia 1300 and NotasDia 1.
            sql = sql + $@" and FMC.DTA_ENTRADA_SAIDA BETWEEN {request.DataCalculo.PrimeiroDia().DataPSql(DBBanco)}
                         and {request.DataCalculo.InicioDaSemana(DayOfWeek.Monday).AddDays(6).DataPSql(DBBanco)}
                         GROUP BY FMC.EMPRESA,
                                  FMC.REVENDA,
                                  FMC.NUMERO_NOTA_FISCAL,
                                  FMC.SERIE_NOTA_FISCAL,
                                  FMC.TIPO_TRANSACAO,
                                  FMC.CONTADOR,
                                  FTT.TIPO,
                                  FMC.TOT_NOTA_FISCAL,
                                  FMC.VALDESCONTO,
                                  FMC.DTA_ENTRADA_SAIDA) NOTAS
                                on (NOTAS.EMPRESA = FNV.EMPRESA
                               AND NOTAS.REVENDA = FNV.REVENDA
                               AND NOTAS.NUMERO_NOTA_FISCAL = FNV.NUMERO_NOTA_FISCAL
                               AND NOTAS.SERIE_NOTA_FISCAL = FNV.SERIE_NOTA_FISCAL 
                               AND NOTAS.TIPO_TRANSACAO = FNV.TIPO_TRANSACAO
                               AND NOTAS.CONTADOR = FNV.CONTADOR) 
                             WHERE FNV.EMPRESA = {request.Empresa}
                               AND FNV.REVENDA = {request.Revenda}
                               AND FNV.VENDEDOR = {request.Vendedor}
                            GROUP BY FNV.VENDEDOR, NOTAS.DIA
                            order by DIA";
            // Rows come ordered by day number. Days without invoices are absent rather than zero,
            // so callers that look a day up by number find nothing for it.
            return DbContext.ObterLista<VendasMesVendedor>(sql);
        }
        /// <summary>
        /// Converts the monthly goals into the per-day targets that the tables and charts compare
        /// against, dividing by the month's weighted working days. With no goal row, every field
        /// keeps its default. Example: ValorObjetivo 44000 over 22 working days gives a daily
        /// revenue goal of 2000, and 300 monthly contacts over 22 days gives 13.64, rounded to 14.
        /// </summary>
        private ObjetivosVendasVendedor ObjetivosVendasVendedor(RequestModel request)
        {
            var model = new ObjetivosVendasVendedor();

            var datasDias = CalculaDatasEDias(request.Empresa, request.Revenda, request.Vendedor, request.DataCalculo);
            var metas = MetasVendedor(request);
            if (metas != null)
            {
                model.ObjetivoMensalFaturamento = Math.Round(metas.ValorObjetivo, 2);
                model.ObjetivoDiarioFaturamento = datasDias.DiasUteis > 0 ? Math.Round(model.ObjetivoMensalFaturamento / datasDias.DiasUteis, 2) : 0;

                model.ObjetivoMensalLucro = Math.Round(metas.LucroObjetivoValor, 2);
                model.ObjetivoDiarioLucro = datasDias.DiasUteis > 0 ? Math.Round(model.ObjetivoMensalLucro / datasDias.DiasUteis, 2) : 0;

                model.MargemDesejadaLucro = Math.Round(metas.LucroObjetivo, 2);

                // Contacts round to a whole number, while the money targets keep two decimals.
                model.ObjetivoDiarioContato = datasDias.DiasUteis > 0 ? Math.Round(metas.MetaMensalContatos / datasDias.DiasUteis) : 0;

                // The ticket goal is the stored average-ticket value, not divided by working days.
                model.ObjetivoDiarioTicket = Math.Round(metas.ValorTicketMedio, 2);
            }
            return model;
        }

        /// <summary>
        /// Reads the goal row for the month of DataCalculo. The ANO_MES key is the four-digit year
        /// followed by a two-digit month, so month 3 is written 03 and month 11 stays 11.
        /// </summary>
        private MetasVendedor MetasVendedor(RequestModel request)
        {
            var anoMes = $"{request.DataCalculo.Date.Year}{(request.DataCalculo.Date.Month >= 10 ? $"{request.DataCalculo.Date.Month}" : $"0{request.DataCalculo.Date.Month}")}";
            // When Vendedor has no value, the salesperson filter is left out, so the query can
            // match the goal rows of every salesperson in the branch for that month.
            var sql = $@" SELECT EMPRESA as Empresa,
                                   REVENDA as Revenda,
                                   VENDEDOR as Vendedor,
                                   ANO_MES as AnoMes,
                                   VAL_OBJETIVO as ValorObjetivo,
                                   QTD_OBJETIVO as QuantidadeObjetivo,
                                   META_MENSAL_CONTATOS as MetaMensalContatos,
                                   LUC_OBJETIVO_VALOR as LucroObjetivoValor,
                                   LUC_OBJETIVO as LucroObjetivo,
                                   VAL_TICKET_MEDIO as ValorTicketMedio
                               FROM FAT_OBJETIVO_VENDEDOR
                             WHERE EMPRESA = {request.Empresa}
                               AND REVENDA = {request.Revenda}
                                { (!request.Vendedor.HasValue ? string.Empty : $" AND VENDEDOR = {request.Vendedor}")}
                               AND ANO_MES = {anoMes}";
            return DbContext.Obter<MetasVendedor>(sql);
        }


        /// <summary>
        /// Compares realized figures with goals; percentages are ratios times 100 rounded to two
        /// decimals. Revenue average and percentages are always computed. With faturamento false,
        /// it also sums profit from the management query and derives the profit average, profit
        /// percentages, current margin and average ticket. The contact average is filled in both
        /// modes.
        /// </summary>
        private MediaEPerformance CalculaMediaEPerformance(RequestModel request, int usuario, bool faturamento)
        {
            MediaEPerformance mediaEPerformance = new MediaEPerformance();
            var objetivo = ObjetivosVendasVendedor(request);
            var datasDias = CalculaDatasEDias(request.Empresa, request.Revenda, request.Vendedor, request.DataCalculo);
            var vendaAtualMes = CalculaMetasVendedor(request, datasDias.DiasNaoUteis, datasDias.DiasNaoUteisText);
            var ContatosAtualMes = buscaContatosVendedor(request);

            decimal rentabilidade = 0;

            // The daily average divides realized revenue by elapsed weighted working days without
            // rounding. Zero or negative revenue, or no elapsed days, gives 0.
            if (vendaAtualMes.ValorRealizadoFaturamento > 0 && datasDias.DiasUteisPassados > 0)
                mediaEPerformance.MediaDiariaFaturamento = vendaAtualMes.ValorRealizadoFaturamento / datasDias.DiasUteisPassados;
            else
                mediaEPerformance.MediaDiariaFaturamento = 0;

            if (objetivo.ObjetivoMensalFaturamento > 0)
            {
                // Example: 30000 realized against a 44000 goal gives 68.18. A daily average of
                // 4000 against a 2000 daily goal gives 200.
                mediaEPerformance.PerformanceMesFaturamento = Math.Round((vendaAtualMes.ValorRealizadoFaturamento * 100) / objetivo.ObjetivoMensalFaturamento, 2);
                mediaEPerformance.PerformanceDiariaFaturamento = objetivo.ObjetivoDiarioFaturamento > 0 ? Math.Round((mediaEPerformance.MediaDiariaFaturamento * 100) / objetivo.ObjetivoDiarioFaturamento, 2) : 0;

            }
            else
            {
                mediaEPerformance.PerformanceMesFaturamento = 0;
                mediaEPerformance.PerformanceDiariaFaturamento = 0;
            }

            if (!faturamento)
            {
                // The true argument selects the month-to-date query model, from the first of the
                // month through DataCalculo. Every returned line's Rentabilidade is summed.
                var rentabilidades = CalculaRentabilidadesPelaConsultaGerencial(request.Empresa, request.Revenda, usuario, request.Vendedor, request.DataCalculo.Date, true);
                foreach (var item in rentabilidades)
                {
                    rentabilidade += item.Rentabilidade;
                }

                // The profit average uses the same elapsed working days as revenue; the decimal
                // sum is cast to double for the division.
                if (rentabilidade > 0 && datasDias.DiasUteisPassados > 0)
                    mediaEPerformance.MediaDiariaLucro = Math.Round((double)rentabilidade / datasDias.DiasUteisPassados, 2);
                else
                    mediaEPerformance.MediaDiariaLucro = 0;

                if (objetivo.ObjetivoMensalLucro > 0)
                {
                    mediaEPerformance.PerformanceMesLucro = Math.Round((double)rentabilidade * 100 / objetivo.ObjetivoMensalLucro, 2);
                    mediaEPerformance.PerformanceDiariaLucro = objetivo.ObjetivoDiarioLucro > 0 ? Math.Round(mediaEPerformance.MediaDiariaLucro * 100 / objetivo.ObjetivoDiarioLucro, 2) : 0;
                }
                else
                {
                    mediaEPerformance.PerformanceMesLucro = 0;
                    mediaEPerformance.PerformanceDiariaLucro = 0;
                }

                // Example: 6000 of profit on 30000 of realized revenue gives a current margin of
                // 20.
                if (rentabilidade > 0)
                {
                    mediaEPerformance.MargemAtualLucro = Math.Round((double)rentabilidade * 100 / vendaAtualMes.ValorRealizadoFaturamento, 2);
                    mediaEPerformance.RentabilidadeLucro = Math.Round((double)rentabilidade, 2);
                }
                else
                {
                    mediaEPerformance.MargemAtualLucro = 0;
                    mediaEPerformance.RentabilidadeLucro = 0;
                }

                // TotalNotas is the net invoice count, with each return subtracting one, so the
                // ticket is revenue per net invoice. A count of zero or below reports 0.
                if (vendaAtualMes.TotalNotas > 0)
                    mediaEPerformance.MediaAtualTicket = Math.Round(vendaAtualMes.ValorRealizadoFaturamento / vendaAtualMes.TotalNotas, 2);
                else
                    mediaEPerformance.MediaAtualTicket = 0;
            }

            // Sums the per-day contact counts; dividing the integer total by the double working
            // days keeps the fraction until rounding. Example: 95 contacts over 7.5 days gives
            // 12.67, reported as 13.
            int contato = 0;
            foreach (var item in ContatosAtualMes)
            {
                contato += item.QuantidadeTotal;
            }
            if (contato > 0 && datasDias.DiasUteisPassados > 0)
                mediaEPerformance.MediaAtualContato = Math.Round(contato / datasDias.DiasUteisPassados);
            else
                mediaEPerformance.MediaAtualContato = 0;

            return mediaEPerformance;
        }

        /// <summary>
        /// Counts active contacts (ATIVO_PASSIVO A) per day of month for the salesperson, linked
        /// through OFI_ATENDIMENTO. The range runs from the first of the month through five days
        /// past the week start and skips non-working days. COUNT runs over joined rows, so a
        /// contact with several matching attendance rows counts once per row.
        /// </summary>
        public List<BuscaContatos> buscaContatosVendedor(RequestModel request)
        {
            DateTime primeiroDiaDaSemana = request.DataCalculo.InicioDaSemana(DayOfWeek.Monday);
            DateTime sextaFeiraDaSemana = primeiroDiaDaSemana.AddDays(5);

            var datasDias = CalculaDatasEDias(request.Empresa, request.Revenda, request.Vendedor, request.DataCalculo);

            var sqlServer = DbContext.IsSqlServer();

            var DBBanco = sqlServer ? "SQLSERVER" : "ORACLE";

            var sql = $@"SELECT COUNT (CC.CONTATO) QuantidadeTotal, 
                            {(sqlServer ? @" DAY(CC.DTA_CONTATO) Dia " : @" TO_CHAR(CC.DTA_CONTATO, 'dd') Dia ")}
                             from CAC_CONTATO CC,
                                  OFI_ATENDIMENTO OA
                             WHERE CC.EMPRESA = OA.EMPRESA
                               AND CC.REVENDA = OA.REVENDA
                               AND CC.CONTATO = OA.CONTATO
                               AND CC.EMPRESA = {request.Empresa}
                               AND CC.REVENDA = {request.Revenda}
                               AND OA.VENDEDOR = {request.Vendedor}
                               AND CC.ATIVO_PASSIVO = 'A' ";
            // Same guard as in VendasMesVendedor: the NOT IN clause is emitted only when the list
            // of non-working days is non-empty.
            if (datasDias.DiasNaoUteis > 0)
            {
                if (sqlServer)
                {
                    sql += @" and DAY(CC.DTA_CONTATO) ";
                }
                else
                {
                    sql += @" and TO_CHAR(CC.DTA_CONTATO, 'dd') ";
                }
                sql = sql + @" not in (" + datasDias.DiasNaoUteisText + @")";
            }
            // The GROUP BY repeats the day expression instead of the alias Dia, since SQL Server
            // does not accept a select-list alias there.
            sql += $@" and CC.DTA_CONTATO between {request.DataCalculo.PrimeiroDia().Date.DataPSql(DBBanco)}
                               and {sextaFeiraDaSemana.Date.DataPSql(DBBanco)} 
                               group by {(sqlServer ? @" DAY(CC.DTA_CONTATO) " : @" TO_CHAR(CC.DTA_CONTATO, 'dd') ")}
                                order by Dia";
            return DbContext.ObterLista<BuscaContatos>(sql);
        }

        /// <summary>
        /// Totals the daily sales rows into month-to-date revenue, a net invoice count and a sum of
        /// per-day tickets. Example: days of (1300, 1 invoice) and (900, 3 invoices) give revenue
        /// 2200, TotalNotas 4 and ValorRealizadoTicket 1300 + 300 = 1600.
        /// </summary>
        private CalculaMetasVendedor CalculaMetasVendedor(RequestModel request, int diasNaoUteis, string diasNaoUteisTexto)
        {
            var envios = new CalculaMetasVendedor();
            var vendas = VendasMesVendedor(request, diasNaoUteis, diasNaoUteisTexto);

            foreach (var venda in vendas)
            {
                envios.ValorRealizadoFaturamento += venda.ValorDia;
                envios.ValorRealizadoTicket += venda.ValorDia / venda.NotasDia;
                envios.TotalNotas += venda.NotasDia;
            }
            return envios;
        }

        /// <summary>
        /// Runs the management parts-sales-by-salesperson query through PecasVendedorModulo with
        /// the branch's profitability settings and keeps only lines for the requested salesperson.
        /// The branch key is company and branch joined by a dot, such as 1.2.
        /// </summary>
        private List<PecasVendasVendedorModel> CalculaRentabilidadesPelaConsultaGerencial(int empresa, int revenda, int usuario, long? vendedor, DateTime dataProcessamento, bool diario)
        {
            List<PecasVendasVendedorModel> listaPecasGerencialVendedor = new List<PecasVendasVendedorModel>();

            var GerencialPecasVendasVendedor = new PecasVendedorModulo();
            var codigoEmpresaRevenda = $"{empresa}.{revenda}";
            var configuracao = new ParametrosConfiguracaoVepModulo().ObtemConfiguracaoRentabilidade(codigoEmpresaRevenda);
            // Month-to-date model, running from the first of dataProcessamento's month to that
            // date.
            var consultaGerencialDiario = new GerencialConsultaModel
            {
                codigoFilial = codigoEmpresaRevenda,
                codigoUsuario = usuario,
                dataFim = dataProcessamento.Date,
                dataInicio = dataProcessamento.PrimeiroDia().Date,
                empresaRevenda = codigoEmpresaRevenda
            };

            // Single-day model: start and end are both dataProcessamento.
            var consultaGerencialMes = new GerencialConsultaModel
            {
                codigoFilial = codigoEmpresaRevenda,
                codigoUsuario = usuario,
                dataFim = dataProcessamento.Date,
                dataInicio = dataProcessamento.Date,
                empresaRevenda = codigoEmpresaRevenda
            };

            if (diario)
            {
                // Since dataInicio is the month's first day, stepping back five days and one day
                // lands in the previous month; those two dates go to MontaConsultaPecasVendedor as
                // an extra range. A missing salesperson is passed as 0, and the code is turned
                // into an int through its string form.
                var parametrosDiario = GerencialPecasVendasVendedor.MontaConsultaPecasVendedor(consultaGerencialDiario, configuracao, consultaGerencialDiario.dataInicio.AddDays(-5).PrimeiroDia(), consultaGerencialDiario.dataInicio.AddDays(-1), vendedor == null ? 0 : vendedor.Value.ToString().ToInt());
                // The filter compares the line's Vendedor with the nullable argument, so a null
                // vendedor matches no line that carries a value.
                return GerencialPecasVendasVendedor.ExecutaConsultaPecasVendedor(parametrosDiario, consultaGerencialDiario, configuracao).FindAll(x => x.Vendedor == vendedor);
            }
            else
            {
                var parametrosMensal = GerencialPecasVendasVendedor.MontaConsultaPecasVendedor(consultaGerencialMes, configuracao, consultaGerencialDiario.dataInicio.AddDays(-5).PrimeiroDia(), consultaGerencialDiario.dataInicio.AddDays(-1), vendedor == null ? 0 : vendedor.Value.ToString().ToInt());
                return GerencialPecasVendasVendedor.ExecutaConsultaPecasVendedor(parametrosMensal, consultaGerencialDiario, configuracao).FindAll(x => x.Vendedor == vendedor);
            }
        }

        #region [Grafico Faturamento]
        /// <summary>
        /// Revenue chart: turns the daily lists from TabelasEGraficoFaturamento into two line
        /// series, Realizado then Objetivo, labelled by day number, and copies the two weekly
        /// comparison tables.
        /// </summary>
        public GraficoObjetivoRealizado GraficoFaturamento(RequestModel request)
        {
            ListaVendasDiaria tabelas = TabelasEGraficoFaturamento(request);

            GraficoObjetivoRealizado retorno = new GraficoObjetivoRealizado
            {
                Grafico = new EstruturaGrafico(),
                ListaDia = new List<string>(),
                TabelaSemanaAtual = new List<string>(),
                TabelaUltimaSemana = new List<string>()
            };

            List<decimal> valorObjetivo = new List<decimal>();
            List<decimal> valorRealizado = new List<decimal>();

            // A weekly column is copied only if at least one of its strings is non-empty.
            // TabelasEGraficoFaturamento fills both strings on every row, so both columns appear
            // whenever the table has rows.
            if (tabelas.ListaVenda.Where(x => string.IsNullOrEmpty(x.DiaUltimaSemana)).ToList().Count != tabelas.ListaVenda.Count)
            {
                foreach (var totaisTabela in tabelas.ListaVenda)
                {
                    retorno.TabelaUltimaSemana.Add(totaisTabela.DiaUltimaSemana);
                }
            }

            if (tabelas.ListaVenda.Where(x => string.IsNullOrEmpty(x.DiaSemanaAtual)).ToList().Count != tabelas.ListaVenda.Count)
            {
                foreach (var totaisTabela in tabelas.ListaVenda)
                {
                    retorno.TabelaSemanaAtual.Add(totaisTabela.DiaSemanaAtual);
                }
            }

            DadosGraficoModel dados = new DadosGraficoModel
            {
                Dataset = new List<List<decimal>>(),
                labels = new List<string>(),
                TipoGrafico = "line",
                LabelsChave = new List<string>()
            };

            // Values are cast from double to decimal and rounded to whole units; decimal
            // Math.Round rounds halves to even, so 1666.5 becomes 1666. An empty series is left
            // out together with its legend key, which keeps Dataset and LabelsChave aligned.
            if (tabelas.ValorDiario.Count != 0)
            {
                foreach (var somaValor in tabelas.ValorDiario)
                {
                    valorRealizado.Add(Math.Round((decimal)somaValor));
                }

                dados.Dataset.Add(valorRealizado);
                dados.LabelsChave.Add("Realizado");
            }

            if (tabelas.Objetivo.Count != 0)
            {
                foreach (var somaValor in tabelas.Objetivo)
                {
                    valorObjetivo.Add(Math.Round((decimal)somaValor));
                }

                dados.Dataset.Add(valorObjetivo);
                dados.LabelsChave.Add("Objetivo");
            }

            if (tabelas.Dia.Count != 0)
            {
                foreach (var somaValor in tabelas.Dia)
                {
                    retorno.ListaDia.Add(somaValor);
                    dados.labels.Add(somaValor);
                }
            }

            // MontaDadosGrafico receives series, keys and labels in matching order. Labels and
            // both series come from the same sales rows, one entry per day that had invoices.
            var dadosGrafico = new FuncoesDashboard().MontaDadosGrafico(dados);

            retorno.Grafico.Grafico = dadosGrafico;
            retorno.Grafico.TipoGrafico = "line";

            return retorno;
        }


        /// <summary>
        /// Builds the two weekly columns and the daily chart lists for revenue. The loop pairs each
        /// day of the previous week with the same weekday of the current week, six times, starting
        /// from the two Monday-based week starts. With the current start on day 10, the pairs are 3
        /// and 10, 4 and 11, through 8 and 15.
        /// </summary>
        private ListaVendasDiaria TabelasEGraficoFaturamento(RequestModel request)
        {
            ListaVendasDiaria listaVendasDiaria = new ListaVendasDiaria { ListaVenda = new List<VendaDiaria>(), Dia = new List<string>(), Objetivo = new List<double>(), ValorDiario = new List<double>() };
            VendaDiaria vendaDiaria = new VendaDiaria();
            ObjetivosVendasVendedor objetivo = ObjetivosVendasVendedor(request);
            var datasDias = CalculaDatasEDias(request.Empresa, request.Revenda, request.Vendedor, request.DataCalculo);
            var vendas = VendasMesVendedor(request, datasDias.DiasNaoUteis, datasDias.DiasNaoUteisText);

            var primeiroDiaDaSemana = request.DataCalculo.InicioDaSemana(DayOfWeek.Monday).AddDays(-7);
            var sextaFeiraDaSemana = request.DataCalculo.InicioDaSemana(DayOfWeek.Monday);
            // Montagem da tabela semanal do faturamento
            int i = 1;
            int diaUltimaSemana = 0;
            int diaSemanaAtual = 0;
            double valorUltimaSemana = 0;
            double valorSemanaAtual = 0;

            // i runs from 1 to 6, so six rows are produced. The date comparison never stops the
            // loop, because dia stays seven days behind sextaFeiraDaSemana, which here starts at
            // the current week start and advances with it.
            for (var dia = primeiroDiaDaSemana; DateTime.Compare(dia, sextaFeiraDaSemana) <= 0 && i < 7; dia = dia.AddDays(1), sextaFeiraDaSemana = sextaFeiraDaSemana.AddDays(1), i++)
            {
                diaUltimaSemana = dia.Date.Day;
                diaSemanaAtual = sextaFeiraDaSemana.Date.Day;
                // Days are matched by day-of-month number only, against the current month's sales
                // rows up to the week end; a day without a row shows 0.
                var valorUltimaSemanaFO = vendas.Where(x => x.Dia == diaUltimaSemana);
                var valorSemanaFO = vendas.Where(x => x.Dia == diaSemanaAtual);
                valorUltimaSemana = 0;
                valorSemanaAtual = 0;
                foreach (var item in valorUltimaSemanaFO)
                {
                    if (item.Dia == diaUltimaSemana)
                    {
                        valorUltimaSemana = item.ValorDia;
                    }
                }
                foreach (var item in valorSemanaFO)
                {
                    if (item.Dia == diaSemanaAtual)
                    {
                        valorSemanaAtual = item.ValorDia;
                    }
                }
                vendaDiaria = new VendaDiaria();
                // Each cell reads as the weekday name, then - Dia: and the day number, then the
                // value. The value uses double.ToString, so its format follows the current
                // culture.
                vendaDiaria.DiaUltimaSemana = dia.Date.DiaDaSemana() + " - Dia: " + diaUltimaSemana.ToString() + " - " + valorUltimaSemana.ToString();
                vendaDiaria.DiaSemanaAtual = sextaFeiraDaSemana.Date.DiaDaSemana() + " - Dia: " + diaSemanaAtual.ToString() + " - " + valorSemanaAtual.ToString();
                listaVendasDiaria.ListaVenda.Add(vendaDiaria);
            }

            // The chart gets one point per day with invoices. The objective series repeats the
            // same daily goal for each of those days, which draws a flat line.
            foreach (var venda in vendas)
            {
                listaVendasDiaria.Dia.Add(venda.Dia.ToString());
                listaVendasDiaria.ValorDiario.Add(venda.ValorDia);
                listaVendasDiaria.Objetivo.Add(objetivo.ObjetivoDiarioFaturamento);

            }

            return listaVendasDiaria;
        }

        #endregion

        #region [Grafico Lucro Bruto]
        /// <summary>
        /// Gross profit chart: assembled like the revenue chart, but the weekly tables arrive as
        /// separate UltimaSemana and SemanaAtual lists, copied only when non-empty.
        /// </summary>
        public GraficoObjetivoRealizado GraficoLucroBruto(RequestModel request)
        {
            ListaVendasDiariaLucroBruto tabelas = TabelasEGraficoLucroBruto(request);

            GraficoObjetivoRealizado retorno = new GraficoObjetivoRealizado()
            {
                Grafico = new EstruturaGrafico(),
                ListaDia = new List<string>(),
                TabelaSemanaAtual = new List<string>(),
                TabelaUltimaSemana = new List<string>()
            };

            List<decimal> valorObjetivo = new List<decimal>();
            List<decimal> valorRealizado = new List<decimal>();

            #region Montagem da lista para o grafico
            if (tabelas.UltimaSemana.Count != 0)
            {
                foreach (var ultima in tabelas.UltimaSemana)
                {
                    //Tabela Ultima Semana
                    retorno.TabelaUltimaSemana.Add(ultima.DiaUltimaSemana);
                }
            }
            if (tabelas.SemanaAtual.Count != 0)
            {
                foreach (var atual in tabelas.SemanaAtual)
                {
                    retorno.TabelaSemanaAtual.Add(atual.DiaSemanaAtual);
                }
            }

            // Dias do mês
            DadosGraficoModel dados = new DadosGraficoModel()
            {
                Dataset = new List<List<decimal>>(),
                labels = new List<string>(),
                TipoGrafico = "line",
                LabelsChave = new List<string>()
            };
            // ValorDiario here holds only days with positive profit, while Dia and Objetivo follow
            // the sales rows, so the realized series and the labels are filled from different
            // sources.
            if (tabelas.ValorDiario.Count != 0)
            {
                foreach (var somaValor in tabelas.ValorDiario)
                {
                    valorRealizado.Add(Math.Round((decimal)somaValor));
                }

                dados.Dataset.Add(valorRealizado);
                dados.LabelsChave.Add("Realizado");
            }
            if (tabelas.Objetivo.Count != 0)
            {
                foreach (var somaValor in tabelas.Objetivo)
                {
                    valorObjetivo.Add(Math.Round((decimal)somaValor));
                }

                dados.Dataset.Add(valorObjetivo);
                dados.LabelsChave.Add("Objetivo");
            }
            if (tabelas.Dia.Count != 0)
            {
                foreach (var somaValor in tabelas.Dia)
                {
                    retorno.ListaDia.Add(somaValor);
                    dados.labels.Add(somaValor);
                }
            }

            var dadosGrafico = new FuncoesDashboard().MontaDadosGrafico(dados);

            retorno.Grafico.Grafico = dadosGrafico;
            retorno.Grafico.TipoGrafico = "line";
            #endregion
            return retorno;
        }

        /// <summary>
        /// Builds daily profit by running the month-to-date management query once per day of the
        /// month and subtracting what earlier days already accounted for. Example: cumulative
        /// profit of 1000 on day 1 and 1800 on day 2 gives 1000, then 1800 - 1000 = 800, with
        /// totalMes ending at 1800. One query per day makes the cost grow with the month's length.
        /// </summary>
        private ListaVendasDiariaLucroBruto TabelasEGraficoLucroBruto(RequestModel request)
        {
            ListaVendasDiariaLucroBruto listaVendasDiaria = new ListaVendasDiariaLucroBruto { SemanaAtual = new List<SemanaAtual>(), UltimaSemana = new List<UltimaSemana>(), Dia = new List<string>(), Objetivo = new List<double>(), ValorDiario = new List<double>() };
            var datasDias = CalculaDatasEDias(request.Empresa, request.Revenda, request.Vendedor, request.DataCalculo);
            var vendas = VendasMesVendedor(request, datasDias.DiasNaoUteis, datasDias.DiasNaoUteisText);
            var consultaGerencialMes = new List<PecasVendasVendedorModel>();
            var objetivo = ObjetivosVendasVendedor(request);
            var primeiroDiaDaSemana = request.DataCalculo.InicioDaSemana(DayOfWeek.Monday).AddDays(-7);
            var sextaFeiraDaSemana = request.DataCalculo.InicioDaSemana(DayOfWeek.Monday);
            var ultimaSemana = new UltimaSemana();
            var semanaAtual = new SemanaAtual();
            // Montagem da tabela semanal do faturamento
            int i = 1;
            int k = 1;
            int diaUltimaSemana = 0;
            int diaSemanaAtual = 0;
            double valorUltimaSemana = 0;
            double valorSemanaAtual = 0;
            var primeiroDiaDoMes = request.DataCalculo.Date.PrimeiroDia();
            var ultimoDiaDoMes = request.DataCalculo.Date.UltimoDia();

            double totalReal = 0;
            double totalMes = 0;
            for (var dia = primeiroDiaDoMes; DateTime.Compare(dia, ultimoDiaDoMes) <= 0; dia = dia.AddDays(1))
            {
                // diario is true, so each call covers the first of the month through dia.
                consultaGerencialMes = CalculaRentabilidadesPelaConsultaGerencial(request.Empresa, request.Revenda, request.Usuario, request.Vendedor, dia.Date, true);

                foreach (var item in consultaGerencialMes)
                {
                    // Each result line is processed in turn and overwrites totalReal, so with
                    // several lines the last line's difference is what gets charted and added to
                    // totalMes.
                    totalReal = Math.Round((double)item.Rentabilidade, 2);

                    if (totalMes > 0)
                    {
                        totalReal = totalReal - Math.Round(totalMes, 2);
                    }

                    // The previous-week column fills when the loop day's number equals
                    // primeiroDiaDaSemana's day number. Each match advances that pointer one day,
                    // so consecutive matching days give entries, capped at six by i.
                    if (dia.Date.Day == primeiroDiaDaSemana.Date.Day && i < 7)
                    {
                        ultimaSemana = new UltimaSemana();
                        valorUltimaSemana = Math.Round((double)totalReal, 2);
                        i++;

                        diaUltimaSemana = primeiroDiaDaSemana.Date.Day;
                        ultimaSemana.DiaUltimaSemana = primeiroDiaDaSemana.Date.DiaDaSemana() + " - Dia: " + diaUltimaSemana.ToString() + " - " + valorUltimaSemana.ToString();
                        primeiroDiaDaSemana = primeiroDiaDaSemana.AddDays(1);
                        listaVendasDiaria.UltimaSemana.Add(ultimaSemana);
                    }

                    // The same rule applies to the current week: sextaFeiraDaSemana starts at the
                    // current week start, advances on each match and is capped at six entries by
                    // k.
                    if (dia.Date.Day == sextaFeiraDaSemana.Date.Day && k < 7)
                    {
                        semanaAtual = new SemanaAtual();
                        valorSemanaAtual = Math.Round((double)totalReal, 2);
                        k++;

                        diaSemanaAtual = sextaFeiraDaSemana.Date.Day;
                        semanaAtual.DiaSemanaAtual = sextaFeiraDaSemana.Date.DiaDaSemana() + " - Dia: " + diaSemanaAtual.ToString() + " - " + valorSemanaAtual.ToString();
                        sextaFeiraDaSemana = sextaFeiraDaSemana.AddDays(1);
                        listaVendasDiaria.SemanaAtual.Add(semanaAtual);
                    }
                }

                // Only positive daily differences become chart points. Zero or negative days are
                // skipped in the series but still added to totalMes.
                if (totalReal > 0)
                {
                    listaVendasDiaria.ValorDiario.Add(Math.Round(totalReal, 2));
                }

                // totalMes accumulates the rounded daily values, so the next day's cumulative
                // figure can be turned back into a single-day amount.
                totalMes += Math.Round(totalReal, 2);
            }

            // Labels and the flat objective line come from the sales rows, one per day with
            // invoices, using the daily profit goal.
            foreach (var venda in vendas)
            {
                listaVendasDiaria.Dia.Add(venda.Dia.ToString());
                listaVendasDiaria.Objetivo.Add(objetivo.ObjetivoDiarioLucro);
            }

            return listaVendasDiaria;
        }
        #endregion

        #region [Grafico Contatos]
        /// <summary>
        /// Contacts chart: same layout as the revenue chart, fed by TabelaEGraficoContatos, with
        /// contact counts as the realized series and the daily contact goal as the objective.
        /// </summary>
        public GraficoObjetivoRealizado GraficoContatos(RequestModel request)
        {
            ListaVendasDiaria tabelas = TabelaEGraficoContatos(request);

            GraficoObjetivoRealizado retorno = new GraficoObjetivoRealizado
            {
                Grafico = new EstruturaGrafico(),
                ListaDia = new List<string>(),
                TabelaSemanaAtual = new List<string>(),
                TabelaUltimaSemana = new List<string>()
            };

            List<decimal> valorObjetivo = new List<decimal>();
            List<decimal> valorRealizado = new List<decimal>();
            #region Montagem da lista para o grafico
            if (tabelas.ListaVenda.Where(x => string.IsNullOrEmpty(x.DiaUltimaSemana)).ToList().Count != tabelas.ListaVenda.Count)
            {
                foreach (var totaisTabela in tabelas.ListaVenda)
                {
                    retorno.TabelaUltimaSemana.Add(totaisTabela.DiaUltimaSemana);
                }
            }

            if (tabelas.ListaVenda.Where(x => string.IsNullOrEmpty(x.DiaSemanaAtual)).ToList().Count != tabelas.ListaVenda.Count)
            {
                foreach (var totaisTabela in tabelas.ListaVenda)
                {
                    retorno.TabelaSemanaAtual.Add(totaisTabela.DiaSemanaAtual);
                }
            }

            
            // Dias do mês
            DadosGraficoModel dados = new DadosGraficoModel
            {
                Dataset = new List<List<decimal>>(),
                labels = new List<string>(),
                TipoGrafico = "line",
                LabelsChave = new List<string>()
            };

            // Contact counts are whole numbers, so casting to decimal and rounding leaves them
            // unchanged.
            if (tabelas.ValorDiario.Count != 0)
            {
                foreach (var somaValor in tabelas.ValorDiario)
                {
                    valorRealizado.Add(Math.Round((decimal)somaValor));
                }

                dados.Dataset.Add(valorRealizado);
                dados.LabelsChave.Add("Realizado");
            }

            if (tabelas.Objetivo.Count != 0)
            {
                foreach (var somaValor in tabelas.Objetivo)
                {
                    valorObjetivo.Add(Math.Round((decimal)somaValor));
                }

                dados.Dataset.Add(valorObjetivo);
                dados.LabelsChave.Add("Objetivo");
            }

            if (tabelas.Dia.Count != 0)
            {
                foreach (var somaValor in tabelas.Dia)
                {
                    retorno.ListaDia.Add(somaValor);
                    dados.labels.Add(somaValor);
                }
            }

            var dadosGrafico = new FuncoesDashboard().MontaDadosGrafico(dados);

            retorno.Grafico.Grafico = dadosGrafico;
            retorno.Grafico.TipoGrafico = "line";
            #endregion
            return retorno;
        }

        /// <summary>
        /// Builds the weekly contact columns and the daily chart lists from buscaContatosVendedor.
        /// The pairing loop works as in TabelasEGraficoFaturamento, with daily contact counts in
        /// place of sales values.
        /// </summary>
        private ListaVendasDiaria TabelaEGraficoContatos(RequestModel request)
        {
            ListaVendasDiaria listaVendasDiaria = new ListaVendasDiaria { ListaVenda = new List<VendaDiaria>(), Dia = new List<string>(), Objetivo = new List<double>(), ValorDiario = new List<double>() };
            VendaDiaria vendaDiaria = new VendaDiaria();
            var contatosMensal = buscaContatosVendedor(request);
            var objetivo = ObjetivosVendasVendedor(request);
            var datasDias = CalculaDatasEDias(request.Empresa, request.Revenda, request.Vendedor, request.DataCalculo);

            var primeiroDiaDaSemana = request.DataCalculo.InicioDaSemana(DayOfWeek.Monday).AddDays(-7);
            var sextaFeiraDaSemana = request.DataCalculo.InicioDaSemana(DayOfWeek.Monday);
            // Montagem da tabela semanal do faturamento
            int i = 1;
            int diaUltimaSemana = 0;
            int diaSemanaAtual = 0;
            double totalContatosUltimaSemana = 0;
            double totalContatosSemanaAtual = 0;

            for (var dia = primeiroDiaDaSemana; DateTime.Compare(dia, sextaFeiraDaSemana) <= 0 && i < 7; dia = dia.AddDays(1), sextaFeiraDaSemana = sextaFeiraDaSemana.AddDays(1), i++)
            {
                diaUltimaSemana = dia.Date.Day;
                diaSemanaAtual = sextaFeiraDaSemana.Date.Day;
                var totalUltimaSemana = contatosMensal.Where(x => x.Dia == diaUltimaSemana);
                var totalSemanaAtual = contatosMensal.Where(x => x.Dia == diaSemanaAtual);
                totalContatosUltimaSemana = 0;
                totalContatosSemanaAtual = 0;
                foreach (var item in totalUltimaSemana)
                {
                    if (item.Dia == diaUltimaSemana)
                    {
                        // The count is held in a double, so the cell text formats it through
                        // double.ToString.
                        totalContatosUltimaSemana = item.QuantidadeTotal;
                    }
                }
                foreach (var item in totalSemanaAtual)
                {
                    if (item.Dia == diaSemanaAtual)
                    {
                        totalContatosSemanaAtual = item.QuantidadeTotal;
                    }
                }
                vendaDiaria = new VendaDiaria();
                vendaDiaria.DiaUltimaSemana = dia.Date.DiaDaSemana() + " - Dia: " + diaUltimaSemana.ToString() + " - " + totalContatosUltimaSemana.ToString();
                vendaDiaria.DiaSemanaAtual = sextaFeiraDaSemana.Date.DiaDaSemana() + " - Dia: " + diaSemanaAtual.ToString() + " - " + totalContatosSemanaAtual.ToString();
                listaVendasDiaria.ListaVenda.Add(vendaDiaria);
            }

            // One chart point per day that had contacts; days without contacts are absent from the
            // series and from the labels.
            foreach (var contato in contatosMensal)
            {
                listaVendasDiaria.Dia.Add(contato.Dia.ToString());
                listaVendasDiaria.ValorDiario.Add(contato.QuantidadeTotal);
                listaVendasDiaria.Objetivo.Add(objetivo.ObjetivoDiarioContato);
            }

            return listaVendasDiaria;
        }
        #endregion

        #region [Grafico Ticket Medio]
        /// <summary>
        /// Average ticket chart: same layout, with revenue per net invoice per day as the realized
        /// series and the stored ticket goal repeated as the objective.
        /// </summary>
        public GraficoObjetivoRealizado GraficoTicketMedio(RequestModel request)
        {
            ListaVendasDiaria tabelas = TabelaEGraficoTicketMedio(request);

            GraficoObjetivoRealizado retorno = new GraficoObjetivoRealizado
            {
                Grafico = new EstruturaGrafico(),
                ListaDia = new List<string>(),
                TabelaSemanaAtual = new List<string>(),
                TabelaUltimaSemana = new List<string>()
            };

            List<decimal> valorObjetivo = new List<decimal>();
            List<decimal> valorRealizado = new List<decimal>();

            if (tabelas.ListaVenda.Where(x => string.IsNullOrEmpty(x.DiaUltimaSemana)).ToList().Count != tabelas.ListaVenda.Count)
            {
                foreach (var totaisTabela in tabelas.ListaVenda)
                {
                    retorno.TabelaUltimaSemana.Add(totaisTabela.DiaUltimaSemana);
                }
            }

            if (tabelas.ListaVenda.Where(x => string.IsNullOrEmpty(x.DiaSemanaAtual)).ToList().Count != tabelas.ListaVenda.Count)
            {
                foreach (var totaisTabela in tabelas.ListaVenda)
                {
                    retorno.TabelaSemanaAtual.Add(totaisTabela.DiaSemanaAtual);
                }
            }

            // Dias do mês
            DadosGraficoModel dados = new DadosGraficoModel
            {
                Dataset = new List<List<decimal>>(),
                labels = new List<string>(),
                TipoGrafico = "line",
                LabelsChave = new List<string>()
            };

            if (tabelas.ValorDiario.Count != 0)
            {
                foreach (var somaValor in tabelas.ValorDiario)
                {
                    valorRealizado.Add(Math.Round((decimal)somaValor));
                }

                dados.Dataset.Add(valorRealizado);
                dados.LabelsChave.Add("Realizado");
            }

            if (tabelas.Objetivo.Count != 0)
            {
                foreach (var somaValor in tabelas.Objetivo)
                {
                    valorObjetivo.Add(Math.Round((decimal)somaValor));
                }

                dados.Dataset.Add(valorObjetivo);
                dados.LabelsChave.Add("Objetivo");
            }

            if (tabelas.Dia.Count != 0)
            {
                foreach (var somaValor in tabelas.Dia)
                {
                    retorno.ListaDia.Add(somaValor);
                    dados.labels.Add(somaValor);
                }
            }

            var dadosGrafico = new FuncoesDashboard().MontaDadosGrafico(dados);

            retorno.Grafico.Grafico = dadosGrafico;
            retorno.Grafico.TipoGrafico = "line";

            return retorno;
        }

        /// <summary>
        /// The per-day ticket is ValorDia divided by NotasDia, rounded to two decimals. Example:
        /// 1300 over 1 invoice gives 1300, and 900 over 3 gives 300.
        /// </summary>
        private ListaVendasDiaria TabelaEGraficoTicketMedio(RequestModel request)
        {
            ListaVendasDiaria listaVendasDiaria = new ListaVendasDiaria { ListaVenda = new List<VendaDiaria>(), Dia = new List<string>(), Objetivo = new List<double>(), ValorDiario = new List<double>() };
            VendaDiaria vendaDiaria = new VendaDiaria();
            var objetivo = ObjetivosVendasVendedor(request);
            var datasDias = CalculaDatasEDias(request.Empresa, request.Revenda, request.Vendedor, request.DataCalculo);
            var vendas = VendasMesVendedor(request, datasDias.DiasNaoUteis, datasDias.DiasNaoUteisText);

            var primeiroDiaDaSemana = request.DataCalculo.InicioDaSemana(DayOfWeek.Monday).AddDays(-7);
            var sextaFeiraDaSemana = request.DataCalculo.InicioDaSemana(DayOfWeek.Monday);
            // Montagem da tabela semanal do faturamento
            int i = 1;
            int diaUltimaSemana = 0;
            int diaSemanaAtual = 0;
            double ticketMedioUltimaSemana = 0;
            double ticketMedioSemanaAtual = 0;

            for (var dia = primeiroDiaDaSemana; DateTime.Compare(dia, sextaFeiraDaSemana) <= 0 && i < 7; dia = dia.AddDays(1), sextaFeiraDaSemana = sextaFeiraDaSemana.AddDays(1), i++)
            {
                diaUltimaSemana = dia.Date.Day;
                diaSemanaAtual = sextaFeiraDaSemana.Date.Day;
                var ticketMedioUltimaSemanaFO = vendas.Where(x => x.Dia == diaUltimaSemana);
                var ticketMedioSemanaFO = vendas.Where(x => x.Dia == diaSemanaAtual);
                ticketMedioUltimaSemana = 0;
                ticketMedioSemanaAtual = 0;
                foreach (var item in ticketMedioUltimaSemanaFO)
                {
                    if (item.Dia == diaUltimaSemana)
                    {
                        // NotasDia is net of returns, so a day whose returns cancel its sales
                        // has zero notes and shows a ticket of 0.
                        ticketMedioUltimaSemana = item.NotasDia != 0 ? Math.Round(item.ValorDia / item.NotasDia, 2) : 0;
                    }
                }
                foreach (var item in ticketMedioSemanaFO)
                {
                    if (item.Dia == diaSemanaAtual)
                    {
                        ticketMedioSemanaAtual = item.NotasDia != 0 ? Math.Round(item.ValorDia / item.NotasDia, 2) : 0;
                    }
                }
                vendaDiaria = new VendaDiaria();
                vendaDiaria.DiaUltimaSemana = dia.Date.DiaDaSemana() + " - Dia: " + diaUltimaSemana.ToString() + " - " + ticketMedioUltimaSemana.ToString();
                vendaDiaria.DiaSemanaAtual = sextaFeiraDaSemana.Date.DiaDaSemana() + " - Dia: " + diaSemanaAtual.ToString() + " - " + ticketMedioSemanaAtual.ToString();
                listaVendasDiaria.ListaVenda.Add(vendaDiaria);
            }

            foreach (var venda in vendas)
            {
                listaVendasDiaria.Dia.Add(venda.Dia.ToString());
                // The chart applies the same zero-count rule as the weekly cells, so a day with no
                // net invoices plots 0.
                listaVendasDiaria.ValorDiario.Add(venda.NotasDia != 0 ? Math.Round(venda.ValorDia / venda.NotasDia, 2) : 0);
                // ObjetivoDiarioTicket is the stored ticket goal, so the objective line stays flat
                // at that value.
                listaVendasDiaria.Objetivo.Add(objetivo.ObjetivoDiarioTicket);
            }

            return listaVendasDiaria;
        }
        #endregion
    }
}
