/*
 * Three strings: a description, a classification type and a service-type code.
 */
namespace MelveLin.DTO.Responses.Mobile
{
    public class SolicitacaoResponse
    {
        public string DescricaoSolicitacao { get; set; }
        public string TipoClassificacao { get; set; }
        public string CodigoTipoServico { get; set; }
    }
}
