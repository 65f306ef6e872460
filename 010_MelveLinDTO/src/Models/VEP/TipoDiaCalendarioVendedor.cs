/*
 * A seller's month: goal, working-day count and one entry per day, where each day derives its
 * weekday name and day-type label from its stored fields.
 */
using System;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.VEP;

public class MetaCalendarioVendedorModel
{
    public MetaVendedorModel MetaVendedor { get; set; }
    public double DiasUteisVendedor { get; set; }
    public List<DiaCalendarioVendedorModel> CalendarioVendedor { get; set; }
}

public class DiaCalendarioVendedorModel
{
    public DateTime DiaDoMes { get; set; }
    public char TipoDoDia { get; set; }
    public string NomeCorLegenda { get; set; }
    public string Observacao { get; set; }

    /// <summary>
    /// Built on every read from a new pt-BR CultureInfo and upper-cased, so a Monday gives
    /// SEGUNDA-FEIRA.
    /// </summary>
    public string DiaDaSemana => new System.Globalization.CultureInfo("pt-BR").DateTimeFormat.GetDayName(DiaDoMes.DayOfWeek).ToUpper();

    public string TipoDoDiaDescricao
    {
        get
        {
            // Maps the codes accepted by RequestVendedorModel's pattern to labels; any other char,
            // including the default '\0', yields an empty string.
            switch(TipoDoDia)
            {
                case 'N':
                    return "NORMAL";
                case 'F':
                    return "NÃO-ÚTIL";
                case '1':
                    return "MANHÃ";
                case '2':
                    return "TARDE";
                default:
                    return "";
            }
        }
    }
}
