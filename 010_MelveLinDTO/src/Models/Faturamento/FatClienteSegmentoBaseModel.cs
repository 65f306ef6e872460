namespace MelveLin.DTO.Models.Faturamento
{
    public class FatClienteSegmentoBaseModel
    {
        public string Segmento { get; set; }
        public int Cliente { get; set; }
    }
}
