/*
 * A full service-alert record that extends the Id base with company, dealership, user, service
 * text, status strings and inclusion and conclusion dates. Both dates are non-nullable, so an
 * unset conclusion reads as DateTime.MinValue.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class GerAlertaServicoModel : GerAlertaServicoBaseModel
    {
        public string AtendeuAlerta { get; set; }
        public DateTime DtaConclusao { get; set; }
        public DateTime DtaInclusao { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Servico { get; set; }
        public string Status { get; set; }
        public int Usuario { get; set; }
    }
}
