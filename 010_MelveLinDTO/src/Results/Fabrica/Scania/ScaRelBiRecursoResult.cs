/*
 * Flat record of a dealer id and base date, weekday and Saturday shift and interval times, and
 * double hour and unavailability values, with no validation attributes. Eficiencia and the hour
 * totals are stored as supplied; nothing here computes one from another.
 */
using System;


namespace MelveLin.DTO.Results.Fabrica.Scania
{
    public class ScaRelBiRecursoResult
    {
        public string DealerId { get; set; }
        public DateTime DateBase { get; set; }
        public DateTime InicioTurno01 { get; set; }
        public DateTime FinalTurno01 { get; set; }
        public DateTime InicioTurno02 { get; set; }
        public DateTime FinalTurno02 { get; set; }
        public DateTime InicioIntervalo01 { get; set; }
        public DateTime FinalIntervalo01 { get; set; }
        public DateTime InicioIntervalo02 { get; set; }
        public DateTime FinalIntervalo02 { get; set; }
        public DateTime InicioTurno01Sabado { get; set; }
        public DateTime FinalTurno01Sabado { get; set; }
        public DateTime InicioIntervalo01Sabado { get; set; }
        public DateTime FinalIntervalo01Sabado { get; set; }
        /// <summary>
        /// This is the only nullable date, so null means no value. The non-nullable DateTime
        /// members read as DateTime.MinValue when unset.
        /// </summary>
        public DateTime? DtaInativacao { get; set; }
        public string Mecanico { get; set; }
        public double HorasVendidas { get; set; }
        public double HorasAplicadas { get; set; }
        public double HorasInternas { get; set; }
        public double HorasExtras { get; set; }
        public double HorasOciosas { get; set; }
        public double IndispTreinamento { get; set; }
        public double IndispScaniaAssistance { get; set; }
        public double IndispCompensacaoDeHoras { get; set; }
        public double IndispServicosExternos { get; set; }
        public double IndispFerias { get; set; }
        public double IndispAfastamento { get; set; }
        public double IndispDeslocamento { get; set; }
        public double IndispOutros { get; set; }
        public double Eficiencia { get; set; }
        public string Marca { get; set; }
        /// <summary>
        /// CodigoEquipe reads as 0 when unset, while DescricaoEquipe stays null.
        /// </summary>
        public int CodigoEquipe { get; set; }
        public string DescricaoEquipe { get; set; }
    }
}
