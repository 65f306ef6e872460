/*
 * One list row: a Codigo, its DesCodigo text and a nullable double Quantidade.
 */
namespace MelveLin.DTO.Models.Oficina.RelatorioImprOs
{
    public class PecasASolicitarModel
    {
        public string Codigo { get; set; }
        public string DesCodigo { get; set; }
        public double? Quantidade { get; set; }
    }
}
