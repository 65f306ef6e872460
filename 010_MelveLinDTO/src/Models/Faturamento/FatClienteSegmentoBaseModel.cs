/*
 * Identifies a client's segment link by Segmento and Cliente together.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class FatClienteSegmentoBaseModel
    {
        public int Segmento { get; set; }
        public int Cliente { get; set; }
    }
}
