/*
 * Adds one nullable string, PerguntaItensPossuemPedidoAssociado, to the fields inherited from
 * FatMovimentoCapaBaseModel.
 */
using System;

namespace MelveLin.DTO.Models.Faturamento
{
    public class AtualizarPedidoItensRequest : FatMovimentoCapaBaseModel
        
    {
        public String? PerguntaItensPossuemPedidoAssociado { get; set; }
    }
}
