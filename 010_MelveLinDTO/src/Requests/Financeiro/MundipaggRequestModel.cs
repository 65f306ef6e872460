/*
 * Pairs Empresa and Revenda with a PedidoPagamentoCheckoutMundipaggModel body held in Requisicao.
 * No validation attributes apply.
 */
using MelveLin.DTO.Models.Financeiro;

namespace MelveLin.DTO.Requests.Financeiro
{
    public class MundipaggRequestModel
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public PedidoPagamentoCheckoutMundipaggModel Requisicao { get; set; }
    }
}
