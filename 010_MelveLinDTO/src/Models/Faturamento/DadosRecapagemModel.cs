/*
 * Holds a Status, a one-char flag, an optional client code and two optional last-send dates for
 * Recapagem data.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class DadosRecapagemModel
    {
        public string Status { get; set; }
        public char ClienteRecapagemAlvodor { get; set; }
        public DateTime? DtaUltimoEnvioAlvodor { get; set; }
        public int? CodigoClienteAlvodor { get; set; }
        public DateTime? DtaUltimoEnvioLcAlvodor { get; set; }
    }
}
