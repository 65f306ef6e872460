namespace MelveLin.DTO.Models.Oficina
{
    public class GerAlertaServicoModel : GerAlertaServicoBaseModel
    {
        public long Id { get; set; }
    }
}
