/*
 * Holds one queue's application id, its canonical model enum and single-character inbound and
 * outbound flags, with no logic.
 */
using MelveLin.DTO.Enums;

namespace MelveLin.DTO.Responses.Ecommerce
{
    public class ApplicationIdPorIntegracaoResponse
    {
        public int IdFila { get; set; }
        public string ApplicationId { get; set; }
        public CanonicalModelEnum CanonicalModel { get; set; }
        public char Inbound { get; set; }
        public char Outbound { get; set; }
    }
}
