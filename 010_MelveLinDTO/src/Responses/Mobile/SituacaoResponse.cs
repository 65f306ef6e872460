/*
 * A status code, its description and a NovoUsado flag, all stored as strings.
 */
namespace MelveLin.DTO.Responses.Mobile
{
    public class SituacaoResponse
    {
        public string CodigoSituacao { get; set; }
        public string DescricaoSituacao { get; set; }
        public string NovoUsado { get; set; }

    }
}
