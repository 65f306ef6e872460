using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Models.Veiculo.Atendimento;
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Models.VeiculoCompartilhado;

namespace MelveLin.DTO.Interfaces.Veiculos
{
    /// <summary>
    /// Vehicle orders.
    /// </summary>
    public interface IVeiPedidoModulo
    {
        List<VeiConsultaVeiculoModel> ObterInformacoesListaVeiConsultaVeiculoPedido(VeiFiltroConsultaVeiculoModel filtro);

        /// <summary>
        /// Returns the factory order reference for an internal order.
        /// </summary>
        string ObterPedidoFabrica(int empresa, int pedido);

        VeiDadosPedido ObterDadosPedidoVeiculo(int empresa, int pedido, IDbTransaction transaction = null);

        /// <summary>
        /// Updates the Selrozo order data for a chassis, keyed by the branch of origin.
        /// </summary>
        void AtualizarDadosPedidoSelrozo(int empresa, int revendaOrigem, string chassi, IDbTransaction transaction = null);
    }
}
