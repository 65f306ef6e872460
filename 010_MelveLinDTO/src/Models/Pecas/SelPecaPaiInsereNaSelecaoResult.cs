/*
 * Returns the new selection data together with the SelPecaPaiVerificaStatusSelecao instance, in
 * the same shape as the request.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class SelPecaPaiInsereNaSelecaoResult
    {
        public SelPecaPaiInsereNaSelecaoModel DadosSelecionaNovoItem { get; set; }
        public SelPecaPaiVerificaStatusSelecao DadosPrepara { get; set; }
    }
}
