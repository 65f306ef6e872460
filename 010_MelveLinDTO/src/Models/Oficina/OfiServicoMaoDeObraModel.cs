/*
 * Carries a service's requisition type code and its description text.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class OfiServicoMaoDeObraModel
    {
        public int TipoRequisicao { get; set; }
        public string Descricao { get; set; }
    }
}
