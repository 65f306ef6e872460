/*
 * Extends the investment base model with a nullable Empresa and Revenda, text descriptions, and an
 * optional planned date, completion date and value, so any of these may be absent.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class ClienteInvestimentoVisitaModel : FatClienteInvestimentoBaseModel
    {
        public int? Empresa { get; set; }
        public int? Revenda { get; set; }
        public string DesInvestimento { get; set; }
        public DateTime? DtaPrevista { get; set; }
        public DateTime? DtaConclusao { get; set; }
        public double? ValorInvestimento { get; set; }
        public string DesSituacao { get; set; }

    }
}
