/*
 * Pairs the altered selection data with a SelPecaPaiVerificaStatusSelecao instance.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class SelPecaPaiAlteraNaSelecaoRequest
    {
        public SelPecaPaiInsereNaSelecaoModel DadosAlterados { get; set; }
        public SelPecaPaiVerificaStatusSelecao DadosPrepara { get; set; }
    }
}
