/*
 * Printer configuration for a company and dealer: printer code and description, ImprimirPDF,
 * IpAplicativo, alive start and stop times, TimerRomaneio, printer type and last access.
 * Everything except the two integer codes travels as a string, times and flags included.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class GerImpressoraConfigAppRomaneioModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Impressora { get; set; }
        public string DesImpressora { get; set; }
        public string ImprimirPDF { get; set; }
        public string IpAplicativo { get; set; }
        public string TimeStartAlive { get; set; }
        public string TimeStopAlive { get; set; }
        public string TimerRomaneio { get; set; }
        public string TipoImpressora { get; set; }
        public string UltimoAcesso { get; set; }
    }
}
