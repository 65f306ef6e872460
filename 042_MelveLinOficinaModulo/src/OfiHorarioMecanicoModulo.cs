/*
 * Reads and maintains mechanic schedule rows in OFI_HORARIO_MECANICO, keyed by EMPRESA, REVENDA
 * and HORARIO_OFICINA, each holding two work turns and two optional breaks. Before inserting or
 * updating, a write passes the model through AjustaDateTimeParaDelphi so every stored time sits on
 * one fixed base date with seconds dropped. Each insert, update or delete ends with a change-log
 * entry. Some lookups find a mechanic's schedule through OFI_MECANICO and, on Saturdays, pick its
 * Saturday schedule column. CalculaHoraReal uses that schedule to turn a start and end moment into
 * worked hours, with breaks and the gap between turns removed.
 */
using System.Data;
using MelveLin.Geral;
using MelveLin.Utils.CNPComponentes;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.Oficina.CDT;
using MelveLin.Infra.Interfaces;

namespace MelveLin.Oficina.Modulo;

public class OfiHorarioMecanicoModulo : BaseModulo
{
    /// <summary>
    /// Helper used here only to write the change log after each write.
    /// </summary>
    private readonly FuncoesGerais _funcoesGerais = new FuncoesGerais();
    /// <summary>
    /// The parameterless form chains to the other constructor with a null context.
    /// </summary>
    public OfiHorarioMecanicoModulo() : this(null)
    {
    }
    public OfiHorarioMecanicoModulo(IMelveLinDbContext dbContext) : base(dbContext)
    {
    }

    #region GETS
    /// <summary>
    /// Returns all schedules of one company and REVENDA in HORARIO_OFICINA order. The optional
    /// transaction is handed to the read so it can run inside a caller's open transaction.
    /// </summary>
    public List<OfiHorariosMecanicoModels> GetOfiHorarioMecanico(int empresa, int revenda, IDbTransaction? transaction = null)
    {
        string Sql = $" order by HORARIO_OFICINA";

        return DbContext.ObterLista<OfiHorariosMecanicoModels>($"{GetSelectString()} where EMPRESA = {empresa} and REVENDA = {revenda} {Sql}", null, transaction);
    }

    /// <summary>
    /// Returns one schedule by full key, using bound parameters. The update and delete methods use
    /// it to capture the row for the log.
    /// </summary>
    public OfiHorariosMecanicoModels GetOfiHorarioMecanico(int empresa, int revenda, int horarioOficina, IDbTransaction? transaction = null)
    {
        return DbContext.Obter<OfiHorariosMecanicoModels>($"{GetSelectString()} where EMPRESA = :Empresa and REVENDA = :Revenda and HORARIO_OFICINA = :HorarioOficina",
                                                                new
                                                                {
                                                                    Empresa = empresa,
                                                                    Revenda = revenda,
                                                                    HorarioOficina = horarioOficina
                                                                }, transaction);
    }
    #endregion

    /// <summary>
    /// The aliases match the property names of OfiHorariosMecanicoModels so rows map onto it. The
    /// trailing space lets callers append a where clause directly.
    /// </summary>
    private string GetSelectString()
    {
        return @"select EMPRESA as empresa,
                            REVENDA as revenda,
                            HORARIO_OFICINA as horarioOficina,
                            INICIO_TURNO1 as inicioTurno1,
                            FINAL_TURNO1 as finalTurno1,
                            INICIO_TURNO2 as inicioTurno2,
                            FINAL_TURNO2 as finalTurno2,
                            DES_HORARIO as descricaoHorario,
                            INICIO_INTERVALO1 as inicioIntervalo1,
                            FINAL_INTERVALO1 as finalIntervalo1,
                            INICIO_INTERVALO2 as inicioIntervalo2,
                            FINAL_INTERVALO2 as finalIntervalo2
                       from OFI_HORARIO_MECANICO ";
    }

    /// <summary>
    /// Returns a copy in which each time keeps only its hour and minute, moved onto a fixed base
    /// date with seconds set to zero; for example, 14:35:50 on any day becomes 14:35:00 on that
    /// base date. The four turn times are always rebuilt, while a break time that is null stays
    /// null. Putting all times on the same date is what lets the DateTime subtractions in
    /// CalculaHoraReal yield plain time gaps.
    /// </summary>
    private OfiHorariosMecanicoModels AjustaDateTimeParaDelphi(OfiHorariosMecanicoModels model)
    {
        var retorno = new OfiHorariosMecanicoModels()
        {
            empresa = model.empresa,
            revenda = model.revenda,
            horarioOficina = model.horarioOficina,
            inicioTurno1 = new DateTime(1899, 12, 30, model.inicioTurno1.Hour, model.inicioTurno1.Minute, 00),
            finalTurno1 = new DateTime(1899, 12, 30, model.finalTurno1.Hour, model.finalTurno1.Minute, 00),
            inicioTurno2 = new DateTime(1899, 12, 30, model.inicioTurno2.Hour, model.inicioTurno2.Minute, 00),
            finalTurno2 = new DateTime(1899, 12, 30, model.finalTurno2.Hour, model.finalTurno2.Minute, 00),
            descricaoHorario = model.descricaoHorario,
            inicioIntervalo1 = model.inicioIntervalo1.HasValue ? new DateTime(1899, 12, 30, model.inicioIntervalo1.Value.Hour, model.inicioIntervalo1.Value.Minute, 00) : model.inicioIntervalo1,
            finalIntervalo1 = model.finalIntervalo1.HasValue ? new DateTime(1899, 12, 30, model.finalIntervalo1.Value.Hour, model.finalIntervalo1.Value.Minute, 00) : model.finalIntervalo1,
            inicioIntervalo2 = model.inicioIntervalo2.HasValue ? new DateTime(1899, 12, 30, model.inicioIntervalo2.Value.Hour, model.inicioIntervalo2.Value.Minute, 00) : model.inicioIntervalo2,
            finalIntervalo2 = model.finalIntervalo2.HasValue ? new DateTime(1899, 12, 30, model.finalIntervalo2.Value.Hour, model.finalIntervalo2.Value.Minute, 00) : model.finalIntervalo2
        };

        return retorno;
    }

    // POST
    public void PostOfiHorarioMecanico(OfiHorariosMecanicoModels model)
    {
        // Normalize before binding so the inserted row and the logged model hold the same adjusted
        // times.
        model = AjustaDateTimeParaDelphi(model);

        string sql = @"insert into OFI_HORARIO_MECANICO (EMPRESA,
                                                          REVENDA,
                                                          HORARIO_OFICINA,
                                                          INICIO_TURNO1,
                                                          FINAL_TURNO1,
                                                          INICIO_TURNO2,
                                                          FINAL_TURNO2,
                                                          DES_HORARIO,
                                                          INICIO_INTERVALO1,
                                                          FINAL_INTERVALO1,
                                                          INICIO_INTERVALO2,
                                                          FINAL_INTERVALO2)
                                                  values (:empresa,
                                                          :revenda,
                                                          :horarioOficina,
                                                          :inicioTurno1,
                                                          :finalTurno1,
                                                          :inicioTurno2,
                                                          :finalTurno2,
                                                          :descricaoHorario,
                                                          :inicioIntervalo1,
                                                          :finalIntervalo1,
                                                          :inicioIntervalo2,
                                                          :finalIntervalo2)";

        DbContext.Execute(sql, model);
        // As with other inserts, the new model is logged as both old and new state.
        _funcoesGerais.GravaLogAlteracao(model.empresa, model.revenda, "I", "OFI_HORARIO_MECANICO", $"{model.empresa}-{model.revenda}-{model.horarioOficina}", model, model, null);

    }

    // PUT
    public void PutOfiHorarioMecanico(OfiHorariosMecanicoModels model, int horarioOficina)
    {
        // Normalize so the updated row and the logged new state hold the same adjusted times.
        model = AjustaDateTimeParaDelphi(model);

        // Read by the key passed in, and before the update, since the update may change
        // HORARIO_OFICINA and the old row could then not be found.
        OfiHorariosMecanicoModels modeloAntigo = GetOfiHorarioMecanico(model.empresa, model.revenda, horarioOficina);

        // The where clause uses the old key while set may assign model.horarioOficina, so this
        // call can renumber a schedule. EMPRESA and REVENDA are never changed.
        string Sql = @$"update OFI_HORARIO_MECANICO
                            set HORARIO_OFICINA = :horarioOficina,
                                INICIO_TURNO1 = :inicioTurno1,
                                FINAL_TURNO1 = :finalTurno1,
                                INICIO_TURNO2 = :inicioTurno2,
                                FINAL_TURNO2 = :finalTurno2,
                                DES_HORARIO = :descricaoHorario,
                                INICIO_INTERVALO1 = :inicioIntervalo1,
                                FINAL_INTERVALO1 = :finalIntervalo1,
                                INICIO_INTERVALO2 = :inicioIntervalo2,
                                FINAL_INTERVALO2 = :finalIntervalo2
                          where EMPRESA = {model.empresa}
                            and REVENDA = {model.revenda}
                            and HORARIO_OFICINA = {horarioOficina}";

        DbContext.Execute(Sql, model);
        // The log key uses the new schedule number, not the old one.
        _funcoesGerais.GravaLogAlteracao(model.empresa, model.revenda, "A", "OFI_HORARIO_MECANICO", $"{model.empresa}-{model.revenda}-{model.horarioOficina}", modeloAntigo, model);
    }

    // DELETE
    public void DeleteOfiHorarioMecanico(int empresa, int revenda, int horarioOficina)
    {
        // Captured before deletion so the removed values reach the log.
        OfiHorariosMecanicoModels modeloDeletado = GetOfiHorarioMecanico(empresa, revenda, horarioOficina);
        string Sql = @$"delete from OFI_HORARIO_MECANICO
                               where EMPRESA = {empresa}
                                 and REVENDA = {revenda}
                                 and HORARIO_OFICINA = {horarioOficina}";

        DbContext.Execute(Sql);
        _funcoesGerais.GravaLogAlteracao(empresa, revenda, "E", "OFI_HORARIO_MECANICO", $"{empresa}-{revenda}-{horarioOficina}", modeloDeletado, modeloDeletado);
    }


    /// <summary>
    /// Returns the break and turn times of the schedule assigned to a mechanic. The subquery finds
    /// that mechanic's OFI_MECANICO row whose schedule column points at B, and B is kept when its
    /// company matches. The Saturday branch uses HORARIO_OFICINA_SAB and any other day uses
    /// HORARIO_OFICINA, so the day of inicio decides which schedule comes back.
    /// </summary>
    public HorariosMecanicoModel HorariosMecanico(int empresa, int revenda, DateTime inicio, int mecanico)
    {
        var strSQL = "select B.INICIO_INTERVALO1 InicioIntervalo1, " +
               "B.FINAL_INTERVALO1 FinalIntervalo1, " +
               "B.INICIO_INTERVALO2 InicioIntervalo2, " +
               "B.FINAL_INTERVALO2 FinalIntervalo2, " +
               "B.FINAL_TURNO1 FinalTurno1, " +
               "B.FINAL_TURNO2 FinalTurno2, " +
               "B.INICIO_TURNO1 InicioTurno1, " +
               "B.INICIO_TURNO2 InicioTurno2 " +
          "from OFI_HORARIO_MECANICO B " +
        "where B.EMPRESA = (select A.EMPRESA from OFI_MECANICO A where A.EMPRESA = B.EMPRESA and A.REVENDA = B.REVENDA ";
        // Compared against the exact lowercase text returned by the DiaDaSemana extension.
        if (inicio.DiaDaSemana() == "sábado")
            strSQL += "and A.HORARIO_OFICINA_SAB = B.HORARIO_OFICINA ";
        else
            strSQL += "and A.HORARIO_OFICINA = B.HORARIO_OFICINA ";
        strSQL += "and A.EMPRESA = :Empresa and A.REVENDA = :Revenda and A.MECANICO = :Mecanico )";

        return DbContext.Obter<HorariosMecanicoModel>(strSQL, new { Empresa = empresa, Revenda = revenda, Mecanico = mecanico });
    }

    /// <summary>
    /// Static, so it does not use this instance's DbContext. It builds a single-choice picker of
    /// schedule numbers and descriptions, with '.' between fields and ',' between records and
    /// selecionados preselected, and runs it before returning.
    /// </summary>
    public static SelRegistro SelRegistro(int empresa, int revenda, string selecionados = "")
    {
        SelRegistro SelRegistro = new SelRegistro()
        {
            fChaveTipoString = false,
            fCampoChave = "Cód.",
            fCampoDescricao = "Nome",
            fSeparadorCampo = ".",
            fSeparadorRegistro = ",",
            Colunas = new string[2] { "Cód.", "Nome" },
            fIndice = 0,
            fMultiplaEscolha = false,
            fSelecionados = selecionados,
            fCommandText = $@"SELECT HORARIO_OFICINA, DES_HORARIO
                                    FROM OFI_HORARIO_MECANICO 
                                   WHERE EMPRESA = {empresa} 
                                     AND REVENDA = {revenda}
                                ORDER BY HORARIO_OFICINA"
        };
        SelRegistro.execute();

        return SelRegistro;
    }

    /// <summary>
    /// Key lookup like GetOfiHorarioMecanico, but mapped onto HorarioMecanico, the type that
    /// CalculaHoraReal and BuscaTipoHora work with.
    /// </summary>
    public HorarioMecanico RetornaHorariosMecanico(int empresa, int revenda, int horarioOficina, IDbTransaction? transaction = null)
    {
        var strSql = @"SELECT HORARIO_OFICINA HorarioOficina,
                                 INICIO_TURNO1 InicioTurno1,
                                 FINAL_TURNO1 FinalTurno1,
                                 INICIO_TURNO2 InicioTurno2,
                                 FINAL_TURNO2 FinalTurno2,
                                 INICIO_INTERVALO1 InicioIntervalo1,
                                 INICIO_INTERVALO2 InicioIntervalo2,
                                 FINAL_INTERVALO1 FinalIntervalo1,
                                 FINAL_INTERVALO2 FinalIntervalo2
                            FROM OFI_HORARIO_MECANICO
                           WHERE EMPRESA = :empresa
                             AND REVENDA = :revenda
                             AND HORARIO_OFICINA = :horarioOficina";

        return DbContext.Obter<HorarioMecanico>(strSql, new { empresa = empresa, revenda = revenda, horarioOficina = horarioOficina }, transaction);
    }

    /// <summary>
    /// Tells whether a moment falls inside a mechanic's weekday schedule, from the start of turn 1
    /// to the end of turn 2, both ends inclusive. Breaks and the gap between turns are not
    /// excluded, and the Saturday schedule is never used. Only the time of day is compared, so the
    /// date of HoraCdt does not matter.
    /// </summary>
    public bool BuscaTipoHora(int Empresa, int Revenda, int Mecanico, DateTime HoraCdt)
    {
        var strSql = @" SELECT OHM.INICIO_TURNO1 InicioTurno1,  
	                                 OHM.FINAL_TURNO1 FinalTurno1, 
	                                 OHM.INICIO_TURNO2 InicioTurno2, 
                                     OHM.FINAL_TURNO2 FinalTurno2, 
	                                 OHM.INICIO_INTERVALO1 InicioIntervalo1, 
	                                 OHM.FINAL_INTERVALO1 InicioIntervalo2,
                                     OHM.INICIO_INTERVALO2 FinalIntervalo1, 
	                                 OHM.FINAL_INTERVALO2 FinalIntervalo2
                              FROM OFI_HORARIO_MECANICO OHM
                              INNER JOIN OFI_MECANICO OM ON (OM.EMPRESA = OHM.EMPRESA
                                                         AND OM.REVENDA = OHM.REVENDA
                                                         AND OM.HORARIO_OFICINA = OHM.HORARIO_OFICINA)
                              WHERE OM.EMPRESA = :Empresa
                                AND OM.REVENDA = :Revenda
                                AND OM.MECANICO = :Mecanico ";

        HorarioMecanico resultado = DbContext.Obter<HorarioMecanico>(strSql, new
        {
            Empresa = Empresa,
            Revenda = Revenda,
            Mecanico = Mecanico
        });


        // No schedule for the mechanic gives false. Example: with turn 1 starting at 08:00 and
        // turn 2 ending at 18:00, a time of 12:15 yields true and 18:01 yields false.
        if (resultado != null)
        {
            if (HoraCdt.TimeOfDay >= resultado.InicioTurno1.TimeOfDay)
            {
                if (HoraCdt.TimeOfDay <= resultado.FinalTurno2.TimeOfDay)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Returns the hours between two moments, rounded to two decimals, minus the parts of the span
    /// that the mechanic's schedule marks as not worked.
    /// </summary>
    public double CalculaHoraReal(int Empresa, int Revenda, int Mecanico, DateTime DataInicial, DateTime DataFinal, IDbTransaction? transaction = null)
    {
        TimeSpan diff;
        HorarioMecanico horariosMecanico = null;

        // A Saturday start first tries the Saturday schedule. If none is found, or on any other
        // day, the weekday schedule below is used.
        if (DataInicial.DayOfWeek == DayOfWeek.Saturday)
        {
            var strSqlSab = @" SELECT OHM.INICIO_TURNO1 InicioTurno1,  
	                                 OHM.FINAL_TURNO1 FinalTurno1, 
	                                 OHM.INICIO_TURNO2 InicioTurno2, 
                                     OHM.FINAL_TURNO2 FinalTurno2, 
	                                 OHM.INICIO_INTERVALO1 InicioIntervalo1, 
	                                 OHM.FINAL_INTERVALO1 FinalIntervalo1,
                                     OHM.INICIO_INTERVALO2 InicioIntervalo2, 
	                                 OHM.FINAL_INTERVALO2 FinalIntervalo2
                              FROM OFI_HORARIO_MECANICO OHM
                              INNER JOIN OFI_MECANICO OM ON (OM.EMPRESA = OHM.EMPRESA
                                                         AND OM.REVENDA = OHM.REVENDA
                                                         AND OM.HORARIO_OFICINA_SAB = OHM.HORARIO_OFICINA)
                              WHERE OM.EMPRESA = :Empresa
                                AND OM.REVENDA = :Revenda
                                AND OM.MECANICO = :Mecanico ";

            horariosMecanico = DbContext.Obter<HorarioMecanico>(strSqlSab, new
            {
                Empresa = Empresa,
                Revenda = Revenda,
                Mecanico = Mecanico
            }, transaction);
        }

        if (horariosMecanico == null)
        {
            var strSql = @" SELECT OHM.INICIO_TURNO1 InicioTurno1,  
	                                 OHM.FINAL_TURNO1 FinalTurno1, 
	                                 OHM.INICIO_TURNO2 InicioTurno2, 
                                     OHM.FINAL_TURNO2 FinalTurno2, 
	                                 OHM.INICIO_INTERVALO1 InicioIntervalo1, 
	                                 OHM.FINAL_INTERVALO1 FinalIntervalo1,
                                     OHM.INICIO_INTERVALO2 InicioIntervalo2, 
	                                 OHM.FINAL_INTERVALO2 FinalIntervalo2
                              FROM OFI_HORARIO_MECANICO OHM
                              INNER JOIN OFI_MECANICO OM ON (OM.EMPRESA = OHM.EMPRESA
                                                         AND OM.REVENDA = OHM.REVENDA
                                                         AND OM.HORARIO_OFICINA = OHM.HORARIO_OFICINA)
                              WHERE OM.EMPRESA = :Empresa
                                AND OM.REVENDA = :Revenda
                                AND OM.MECANICO = :Mecanico ";

            horariosMecanico = DbContext.Obter<HorarioMecanico>(strSql, new
            {
                Empresa = Empresa,
                Revenda = Revenda,
                Mecanico = Mecanico
            }, transaction);
        }

        // Full elapsed time including the dates. The deductions below compare only times of day
        // and are subtracted from this whole span.
        diff = DataFinal - DataInicial;

        // Without any schedule the raw span is returned, e.g. 90 minutes gives 1.5.
        if (horariosMecanico == null)
            return Math.Round(diff.TotalMinutes / 60, 2);

        // A break is removed whole only when the span starts before the break begins and ends
        // after it finishes. A span that ends inside the break keeps it in full.
        if (horariosMecanico.InicioIntervalo1.HasValue && horariosMecanico.FinalIntervalo1.HasValue)
        {
            if (DataInicial.TimeOfDay < horariosMecanico.InicioIntervalo1.Value.TimeOfDay)
            {
                if (DataFinal.TimeOfDay > horariosMecanico.FinalIntervalo1.Value.TimeOfDay)
                {
                    diff = diff - (horariosMecanico.FinalIntervalo1.Value - horariosMecanico.InicioIntervalo1.Value);
                }
            }
        }
        // Gap between turns: when the span starts before turn 1 ends and ends after it, the
        // smaller of the time past the end of turn 1 and the full gap until turn 2 is removed.
        // Example with turn 1 from 08:00 to 12:00 and turn 2 from 13:00 to 18:00: 10:00 to 15:00
        // is 5 h, min(3 h, 1 h) removes 1 h and gives 4.0; 10:00 to 12:30 is 2.5 h, min(0.5 h, 1
        // h) removes 0.5 h and gives 2.0.
        if (DataInicial.TimeOfDay < horariosMecanico.FinalTurno1.TimeOfDay)
        {
            if (DataFinal.TimeOfDay > horariosMecanico.FinalTurno1.TimeOfDay)
            {
                TimeSpan finalTurno1 = DataFinal.TimeOfDay - horariosMecanico.FinalTurno1.TimeOfDay;
                // This is a whole DateTime subtraction. For rows saved through the post or put
                // methods, all times share one base date, so it reduces to the gap in time of day.
                TimeSpan inicioTurno2 = horariosMecanico.InicioTurno2 - horariosMecanico.FinalTurno1;

                diff = diff - (finalTurno1 < inicioTurno2 ? finalTurno1 : inicioTurno2);
            }
        }

        // The second break follows the same whole-break rule as the first.
        if (horariosMecanico.InicioIntervalo2.HasValue && horariosMecanico.FinalIntervalo2.HasValue)
        {
            if (DataInicial.TimeOfDay < horariosMecanico.InicioIntervalo2.Value.TimeOfDay)
            {
                if (DataFinal.TimeOfDay > horariosMecanico.FinalIntervalo2.Value.TimeOfDay)
                {
                    diff = diff - (horariosMecanico.FinalIntervalo2.Value - horariosMecanico.InicioIntervalo2.Value);
                }
            }
        }

        // Math.Round rounds halves to the even digit by default.
        return Math.Round(diff.TotalMinutes / 60, 2);
    }
}
