/*
 * Three data holders with no behaviour beyond auto-properties. The first carries two nullable
 * dates, the integers revenda, empresa and radTipoFechamento, the string edtEquipe and the flag
 * ContinuaProcessoCDT. Turno holds one span as four non-nullable DateTime values. HorarioTrabalho
 * holds two turns, each with its interval, as eight nullable DateTime values. None of the classes
 * refers to another.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina.EncerramentoCdt
{
    public class EncerramentoCDTModel
    {
        #region * Construtores *

        public EncerramentoCDTModel()
        {
            
        }

        #endregion Construtores


        #region * Propriedades *
        public DateTime? edtDataCDT { get; set; }
        public DateTime? edtDataAbertura { get; set; }
        public int revenda { get; set; }
        public int empresa { get; set; }
        public string edtEquipe { get; set; }
        public int radTipoFechamento { get; set; }
        public bool ContinuaProcessoCDT { get; set; }
        #endregion
    }

    /// <summary>
    /// Unset properties here stay at DateTime.MinValue, because the type is not nullable and the
    /// class has no constructor that fills them.
    /// </summary>
    public class Turno
    {
        public DateTime Inicio { get; set; }
        public DateTime Fim { get; set; }
        public DateTime IntervaloInicio { get; set; }
        public DateTime IntervaloFim { get; set; }
    }

    /// <summary>
    /// Every property is nullable, so an absent time reads as null rather than as DateTime.MinValue
    /// as it would in Turno.
    /// </summary>
    public class HorarioTrabalho
    {
        public DateTime? HoraIniTurno1 { get; set; }
        public DateTime? HoraFimTurno1 { get; set; }
        public DateTime? HoraIniIntervalo1 { get; set; }
        public DateTime? HoraFimIntervalo1 { get; set; }
        public DateTime? HoraIniTurno2 { get; set; }
        public DateTime? HoraFimTurno2 { get; set; }
        public DateTime? HoraIniIntervalo2 { get; set; }
        public DateTime? HorafimIntervalo2 { get; set; }
    }
}
