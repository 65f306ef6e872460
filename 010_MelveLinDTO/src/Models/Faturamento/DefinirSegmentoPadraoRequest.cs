/*
 * Names a Cliente and Segmento to set as default, with the PerguntaSegmentoPadrao text.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class DefinirSegmentoPadraoRequest
    {
        public string PerguntaSegmentoPadrao { get; set; }
        public int Segmento { get; set; }
        public int Cliente { get; set; }
    }
}
