/*
 * Plain record with Usuario and Contador beside the Empresa/Revenda key, a char Frequencia,
 * DiaGeracao as text and HoraGeracao as a full DateTime.
 */
using System;

namespace MelveLin.DTO.Models.DealerQualification
{
    /// <summary>
    /// Scheduled run of the report (GER_AGENDAMENTO, menu 999002).
    /// </summary>
    public class RetornoAgendamento
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
        public int Contador { get; set; }
        public char Frequencia { get; set; }
        public string DiaGeracao { get; set; }
        public DateTime HoraGeracao { get; set; }
        public string NomeConfiguracao { get; set; }
    }
}
