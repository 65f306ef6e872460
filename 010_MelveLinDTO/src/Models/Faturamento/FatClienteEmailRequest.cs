/*
 * Carries the four Recebe flags of FatClienteEmailModel keyed by Cliente alone, with no Sequencia
 * and no validation attributes.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class FatClienteEmailRequest
    {
        public int Cliente { get; set; }
        public char? RecebeNfeXml { get; set; }
        public char? RecebeNfseRps { get; set; }
        public char? RecebeEmailTitulosReceber { get; set; }
        public char? RecebeEmailTitulosPagar { get; set; }
    }
}
