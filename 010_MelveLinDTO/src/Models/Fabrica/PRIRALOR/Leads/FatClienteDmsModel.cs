/*
 * Holds one client row. Its Cliente field has the same name as in CacContatoDmsModel and
 * LeadsReportDms, and the mobile number is split into DddCelular and Celular.
 */
namespace MelveLin.DTO.Models.Fabrica.PRIRALOR.Leads
{
    public class FatClienteDmsModel
    {
        public string? Nome { get; set; }
        public int Cliente { get; set; }
        public int DddCelular { get; set; }
        public int Celular { get; set; }
        public string? EMailCasa { get; set; }
        public string? UfEntrega { get; set; }
        public string? MunicipioEntrega { get; set; }
        public string? CepEntrega { get; set; }
        public string? TipoCobranca { get; set; }
    }
}
