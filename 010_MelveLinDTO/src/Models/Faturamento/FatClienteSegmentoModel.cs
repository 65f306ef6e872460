/*
 * Adds the segment's description to the Segmento and Cliente pair.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class FatClienteSegmentoModel : FatClienteSegmentoBaseModel
    {
        public string DesSegmento { get; set; }
    }
}
