/*
 * A code and description pair, both strings, for one classification type.
 */
namespace MelveLin.DTO.Responses.Mobile
{
    public class TiposClassificacaoSolicitacaoResponse
    {
        public string Codigo { get; set; }
        public string Descricao { get; set; }
    }
}
