/*
 * Pairs a position and an identifier with Base64 content; with no JSON attributes, serializers use
 * the C# property names.
 */
namespace MelveLin.DTO.Models.Fabrica.Renault
{
    public class FotoRenewFiltroModel
    {
        public int Position { get; set; }
        public string Identificacao { get; set; }
        public string ArquivoBase64 { get; set; }
    }
}
