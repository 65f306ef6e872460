/*
 * Returns one row per GER_CALENDARIO day in the requested window for each matching SCA_PARAMETRO
 * row and each OFI_HORARIO_MECANICO row with HORARIO_OFICINA = 1. Each row carries date parts,
 * weekend and holiday flags, and the workshop shift times. The query is written twice, once per
 * dialect, with the same column aliases so both map onto ScaRelBiQuadroOficinaResult. The chosen
 * text is stored in the sql field, and DbContext.ObterLista then runs it with filtro and the
 * optional transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Ixrano;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Fabrica.Ixrano.Modulos
{
    public class ScaRelBiQuadroOficinaModulo : BaseModulo
    {
        /// <summary>
        /// Holds the query text between building and running it. A call assigns it only when the
        /// database is SQL Server or Oracle.
        /// </summary>
        private string sql;

        public List<ScaRelBiQuadroOficinaResult> ObterDadosRelBiQuadroOficina(ScaRelBiRequest filtro, IDbTransaction transaction = null)
        {
            // Any database other than SQL Server gets "ORACLE", which CNPUtils.DataHoraPSql uses
            // to write the calendar-window literals in the dialect it expects.
            var prefixoBancoForm = DbContext.IsSqlServer() ? "SQLSERVER" : "ORACLE";
            DateTime dtInicial = filtro.DtaInicio;
            DateTime dtFinal = filtro.DtaFim;
            // The two versions number weeks differently. SQL Server datepart(week) counts from 1
            // January, while Oracle 'IW' is the ISO week, so SemanaAno, WeekYear and SemanaMes can
            // differ for the same day. Both read day number 1 as Sunday and 7 as Saturday, which
            // holds only when the session's first weekday is Sunday (DATEFIRST in SQL Server, NLS
            // territory in Oracle). Holiday type 'N' or 'R' counts toward TotalFeriados, and
            // TotalDiasUteis excludes both weekends and those holidays. TotalSabados,
            // TotalFeriados and TotalDiasUteis come back as the text '1' or '0', not as numbers.
            if (DbContext.IsSqlServer())
            {
                // SemanaMes subtracts the week number of the month's first day: a day in week 12
                // of a month that starts in week 10 gives 12 - 10 + 1 = 3. The Oracle version
                // computes the same thing by dividing the gap between the two week-start Mondays
                // by 7. DataHoraUltimaAtualizacao is the last Monday-to-Friday day of the month at
                // FINAL_TURNO2. It looks back at most two days from the month end, so a month
                // ending on a Sunday falls back past Saturday to Friday. Because two weekend days
                // in a row are the most possible, one of the three tests always matches.
                sql = $@" select
							gc.dta_calendario DateBase,
							sp.numero_dn DealerId,
							year(gc.dta_calendario) Ano,
							month(gc.dta_calendario) Mes,
							datepart(quarter, gc.dta_calendario) Quarter,
							datepart(week, gc.dta_calendario) SemanaAno,
							(datepart(week, gc.dta_calendario) - datepart(week, dateadd(month, datediff(month, 0, gc.dta_calendario), 0)) + 1) SemanaMes,		
							datename(month, gc.DTA_CALENDARIO) MesNome,		
							format(gc.DTA_CALENDARIO, 'MMM/yy', 'pt-BR') MesAno,
							datename(weekday, gc.DTA_CALENDARIO) DiaNome,
							cast(year(gc.DTA_CALENDARIO) as varchar) + ' - ' + cast(datepart(quarter, gc.DTA_CALENDARIO) as varchar) + ' Quarter' QuarterNum,
							case
								when gc.TIPO_FERIADO = 'N' then 'Feriado Nacional'
								else ''
							end FeriadosNacionais,
							case
								when gc.TIPO_FERIADO = 'R' then 'Feriado Nacional'
								else ''
							end FeriadosLocais,		
							case
								when (datepart(weekday, gc.DTA_CALENDARIO) = 7 or datepart(weekday, gc.DTA_CALENDARIO) = 1) or (gc.TIPO_FERIADO = 'N' or gc.TIPO_FERIADO = 'R') then 'FDS/Feriados'
								else 'Dias Úteis'
							end FdsFeriados,
							case
								when datepart(weekday, gc.DTA_CALENDARIO) = 7 then '1'
								else '0'
							end TotalSabados,		
							case
								when (gc.TIPO_FERIADO = 'N' or gc.TIPO_FERIADO = 'R') then '1'
								else '0'
							end TotalFeriados,
							case
								when (datepart(weekday, gc.DTA_CALENDARIO) <> 7 and datepart(weekday, gc.DTA_CALENDARIO) <> 1) and coalesce(gc.TIPO_FERIADO, 'X') not in ('N', 'R') then '1'
								else '0'
							end TotalDiasUteis,		
							'W-' + cast(datepart(week, gc.dta_calendario) as varchar) WeekYear,
							ohm.INICIO_TURNO1 InicioExpediente,
							ohm.FINAL_TURNO1 AlmocoIn,
							ohm.INICIO_TURNO2 AlmocoOut,
							ohm.FINAL_TURNO2 TerminoExpediente,
							'00:00' SegundoTurnoIn,
							'00:00' SegundoTurnoOut,
							'00:00' JantarIn,
							'00:00' JantarOut,
							'00:00' TerceiroTurnoIn2,
							'00:00' TerceiroTurnoOut3,
							'00:00' Jantar3oTurnIn,
							'00:00' Jantar3oTurnOut,
							case
								when datepart(weekday, eomonth(gc.DTA_CALENDARIO)) in (2, 3, 4, 5, 6) then format(eomonth(gc.DTA_CALENDARIO), 'dd/MM/yyyy') + ' ' + format(ohm.FINAL_TURNO2, 'HH:mm')
								when datepart(weekday, dateadd(day, -1, eomonth(gc.DTA_CALENDARIO))) in (2, 3, 4, 5, 6) then format(dateadd(day, -1, eomonth(gc.DTA_CALENDARIO)), 'dd/MM/yyyy') + ' ' + format(ohm.FINAL_TURNO2, 'HH:mm')
								when datepart(weekday, dateadd(day, -2, eomonth(gc.DTA_CALENDARIO))) in (2, 3, 4, 5, 6) then format(dateadd(day, -2, eomonth(gc.DTA_CALENDARIO)), 'dd/MM/yyyy') + ' ' + format(ohm.FINAL_TURNO2, 'HH:mm')
							end DataHoraUltimaAtualizacao
						from GER_CALENDARIO gc
						inner join SCA_PARAMETRO sp on 
							(sp.EMPRESA = gc.EMPRESA
							and sp.REVENDA = gc.REVENDA)
						inner join OFI_HORARIO_MECANICO ohm on
							(ohm.EMPRESA = gc.EMPRESA
							and ohm.REVENDA = gc.REVENDA)
						where
						gc.dta_calendario between {CNPUtils.DataHoraPSql(dtInicial.PrimeiroDia(), prefixoBancoForm)}
							and {CNPUtils.DataHoraPSql(dtFinal.UltimoDia(), prefixoBancoForm)}
						and ohm.HORARIO_OFICINA = 1
						order by gc.DTA_CALENDARIO";
            }
            else if (DbContext.IsOracle())
            {
                // Both weekends and holidays are removed from TotalDiasUteis, so a holiday on a
                // weekday counts only in TotalFeriados.
                sql = $@" select
							gc.dta_calendario as DateBase,
							sp.numero_dn as DealerId,
							extract(year from gc.dta_calendario) as Ano,
							extract(month from gc.dta_calendario) as Mes,
							to_number(to_char(gc.dta_calendario, 'Q')) as Quarter,
							to_number(to_char(gc.dta_calendario, 'IW')) as SemanaAno,
							((trunc(gc.dta_calendario, 'IW') - trunc(trunc(gc.dta_calendario, 'MM'), 'IW')) / 7 + 1) as SemanaMes,
							to_char(gc.dta_calendario, 'Month') as MesNome,
							to_char(gc.dta_calendario, 'Mon/yy', 'NLS_DATE_LANGUAGE=PORTUGUESE') as MesAno,
							to_char(gc.dta_calendario, 'Day', 'NLS_DATE_LANGUAGE=PORTUGUESE') as DiaNome,
							extract(year from gc.dta_calendario) || ' - ' || to_number(to_char(gc.dta_calendario, 'Q')) || ' Quarter' AS QuarterNum,
							case
								when gc.TIPO_FERIADO = 'N' then 'Feriado Nacional'
								else ''
							end as FeriadosNacionais,
							case
								when gc.TIPO_FERIADO = 'R' then 'Feriado Nacional'
								else ''
							end as FeriadosLocais,
							case
								when (to_number(to_char(gc.dta_calendario, 'D')) in (1, 7)) or (gc.TIPO_FERIADO in ('N', 'R')) then 'FDS/Feriados'
								else 'Dias Úteis'
							end as FdsFeriados,
							case
								when to_number(to_char(gc.dta_calendario, 'D')) = 7 then '1'
								else '0'
							end as TotalSabados,
							case
								when gc.TIPO_FERIADO in ('N', 'R') then '1'
								else '0'
							end as TotalFeriados,
							case
								when not (to_number(to_char(gc.dta_calendario, 'D')) IN (1, 7)) and nvl(gc.TIPO_FERIADO, 'X') not in ('N', 'R') then '1'
								else '0'
							end as TotalDiasUteis,
							'W-' || to_number(to_char(gc.dta_calendario, 'IW')) as WeekYear,
							ohm.INICIO_TURNO1 as InicioExpediente,
							ohm.FINAL_TURNO1 as AlmocoIn,
							ohm.INICIO_TURNO2 as AlmocoOut,
							ohm.FINAL_TURNO2 as TerminoExpediente,
							'00:00' as SegundoTurnoIn,
							'00:00' as SegundoTurnoOut,
							'00:00' as JantarIn,
							'00:00' as JantarOut,
							'00:00' as TerceiroTurnoIn2,
							'00:00' as TerceiroTurnoOut3,
							'00:00' as Jantar3oTurnIn,
							'00:00' as Jantar3oTurnOut,
							case
								when to_number(to_char(last_day(gc.dta_calendario), 'D')) IN (2, 3, 4, 5, 6) then to_char(last_day(gc.dta_calendario), 'DD/MM/YYYY') || ' ' || to_char(ohm.FINAL_TURNO2, 'HH24:MI')
								when to_number(to_char(last_day(gc.dta_calendario) - 1, 'D')) IN (2, 3, 4, 5, 6) then to_char(last_day(gc.dta_calendario) - 1, 'DD/MM/YYYY') || ' ' || to_char(ohm.FINAL_TURNO2, 'HH24:MI')
								when to_number(to_char(last_day(gc.dta_calendario) - 2, 'D')) IN (2, 3, 4, 5, 6) then to_char(last_day(gc.dta_calendario) - 2, 'DD/MM/YYYY') || ' ' || TO_ChAR(ohm.FINAL_TURNO2, 'HH24:MI')
							end as DataHoraUltimaAtualizacao
						from 
							GER_CALENDARIO gc
						inner join 
							SCA_PARAMETRO sp on (sp.EMPRESA = gc.EMPRESA and sp.REVENDA = gc.REVENDA)
						inner JOIN 
							OFI_HORARIO_MECANICO ohm on (ohm.EMPRESA = gc.EMPRESA and ohm.REVENDA = gc.REVENDA)
						where 
							gc.dta_calendario between {CNPUtils.DataHoraPSql(dtInicial.PrimeiroDia(), prefixoBancoForm)} 
								and {CNPUtils.DataHoraPSql(dtFinal.UltimoDia(), prefixoBancoForm)}
							and ohm.HORARIO_OFICINA = 1
						order by 
							gc.dta_calendario ";
            }
            // Neither query has an EMPRESA or REVENDA condition or any named parameter. Rows
            // therefore come back for every SCA_PARAMETRO row that has calendar days and a
            // workshop schedule, ordered by calendar day.
            return DbContext.ObterLista<ScaRelBiQuadroOficinaResult>(sql, filtro, transaction);
        }
    }
}
