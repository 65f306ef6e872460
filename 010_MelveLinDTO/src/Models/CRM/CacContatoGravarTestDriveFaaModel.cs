/*
 * Input for recording a test-drive result. OpcaoIndex is nullable; the other numbers read 0 and
 * the strings null when unset.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class CacContatoGravarTestDriveFaaModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int? OpcaoIndex { get; set; }
        public string MotivoNaoRealizacao { get; set; }
        public long Contato { get; set; }
        public string Modelo { get; set; }
        public int Usuario { get; set; }
    }
}
