/*
 * Filters for the CIG report view. They cover company, dealer, user, chassis and customer, plus
 * start and end pairs for delivery and sale dates, sale notes and CIG numbers. They also include a
 * dealer list and transmission and return flags.
 */
namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class VisualizarRelRennotiaCigRequestModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
        public string Chassi { get; set; }
        public int Cliente { get; set; }
        /// <summary>
        /// None of the range bounds are nullable, so unset dates read as DateTime.MinValue and
        /// unset numbers as 0.
        /// </summary>
        public DateTime DtaEntregaFim { get; set; }
        public DateTime DtaEntregaIni { get; set; }
        public DateTime DtaTx { get; set; }
        public DateTime DtaVendaFinal { get; set; }
        public DateTime DtaVendaInicial { get; set; }
        /// <summary>
        /// Transmitted and not-transmitted, and OK and error returns, are independent booleans;
        /// both of a pair may be true or both false.
        /// </summary>
        public bool NaoTransmitido { get; set; }
        public int NFVendaFinal { get; set; }
        public int NFVendaInicial { get; set; }
        public int NroCigFinal { get; set; }
        public int NroCigInicial { get; set; }
        public bool RetornoComErro { get; set; }
        public bool RetornoOk { get; set; }
        public string Revendas { get; set; }
        public bool Transmitido { get; set; }
    }
}
