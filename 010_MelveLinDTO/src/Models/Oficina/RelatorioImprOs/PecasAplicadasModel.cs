/*
 * Has the same three members as PecasASolicitarModel but is kept as its own type.
 */
namespace MelveLin.DTO.Models.Oficina.RelatorioImprOs
{
    public class PecasAplicadasModel
    {
        public string Codigo { get; set; }
        public string DesCodigo { get; set; }
        public double? Quantidade { get; set; }
    }
}
