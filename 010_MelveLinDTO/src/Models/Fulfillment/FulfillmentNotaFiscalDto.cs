/*
 * Carries one note document as Base64 text with a type label; whoever reads NotaFiscalBase64 must
 * decode it to get the bytes.
 */
namespace MelveLin.DTO.Models.Fulfillment
{
    public class FulfillmentNotaFiscalDto
    {
        public string TipoNota { get; set; }
        public string NotaFiscalBase64 { get; set; }
    }
}
