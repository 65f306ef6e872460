namespace MelveLin.DTO.Models.Faturamento
{
    public class DefinirSegmentoPadraoRequest
    {
        public string PerguntaSegmentoPadrao { get; set; }
        public string Segmento { get; set; }
        public int Cliente { get; set; }
    }
}
