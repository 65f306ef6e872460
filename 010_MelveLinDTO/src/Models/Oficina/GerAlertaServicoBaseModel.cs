/*
 * A base type holding only the long Id shared by the alert model.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class GerAlertaServicoBaseModel
    {
        public long Id { get; set; }
    }
}
