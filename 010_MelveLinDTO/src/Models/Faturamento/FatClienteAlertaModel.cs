/*
 * Adds an alert's start and end dates, Inativo flag and message to the identifying base fields.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class FatClienteAlertaModel : FatClienteAlertaBaseModel
    {
        public DateTime DtaFim { get; set; }
        public DateTime DtaInicio { get; set; }
        public string Inativo { get; set; }
        public string Mensagem { get; set; }
    }
}
