/*
 * Pairs the base attendance identifier of the origin with the parts-selection parameters used
 * alongside it.
 */
using MelveLin.DTO.Models.Geral;

namespace MelveLin.DTO.Models.Pecas
{
    public class SelPecaPaiConfiguraOrigemModel
    {
        public IdentificadorBaseAtendimentoModel configuracaoOrigem { get; set; }
        public ParametrosSelecaoPecasModel parametrosSelecao { get; set; }
    }
}
