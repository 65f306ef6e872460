/*
 * Requests printing of a packing list for one mechanic over a date range. TipoRomaneio and
 * Reimpressao are single-character codes that default to '\0' when unset.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class ImpressaoRomaneioRequestModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public DateTime DataInicial { get; set; }
        public DateTime DataFinal { get; set; }
        public int Mecanico { get; set; }
        public char TipoRomaneio { get; set; }
        public char Reimpressao { get; set; }
        public int Usuario { get; set; }
    }
}
