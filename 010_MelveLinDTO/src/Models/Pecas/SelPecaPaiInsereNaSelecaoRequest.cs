/*
 * Pairs the selection data to insert with a SelPecaPaiVerificaStatusSelecao instance.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class SelPecaPaiInsereNaSelecaoRequest
    {
        public SelPecaPaiInsereNaSelecaoModel DadosInclusao { get; set; }
        public SelPecaPaiVerificaStatusSelecao DadosPrepara { get; set; }
    }
}
