namespace MelveLin.DTO.Models.Faturamento
{
    public class FatClienteSegmentoModel : FatClienteSegmentoBaseModel
    {
        public string DesSegmento { get; set; }
        public int Cliente { get; set; }
        public string Segmento { get; set; }
    }
}
