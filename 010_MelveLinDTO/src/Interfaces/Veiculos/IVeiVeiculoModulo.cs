using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Models.Veiculo.Atendimento;
using System.Collections.Generic;

namespace MelveLin.DTO.Interfaces.Veiculos
{
    /// <summary>
    /// Vehicle stock queries.
    /// </summary>
    public interface IVeiVeiculoModulo
    {
        List<VeiConsultaVeiculoModel> ObterInformacoesListaVeiConsultaVeiculo(VeiFiltroConsultaVeiculoModel filtro);
        /// <summary>
        /// Obtém a lista de veículos disponíveis para venda
        /// </summary>
        /// <param name="empresa">Código da empresa</param>
        /// <param name="revenda">Código da revenda</param>
        /// <param name="naoIntegradosWebServices">Não busca veículos integrados com Web Service</param>
        /// <returns></returns>
        List<EstoqueDisponivelVendaModel> ObterListaVeiculosEmEstoqueDisponivelParaVenda(int empresa, int revenda, bool naoIntegradosWebServices = true);
        /// <summary>
        /// Lists the optional items of the model that was found.
        /// </summary>
        List<OpcionalModel> ObterOpcionaisModelo(ProcuraVeiculoResult filtro);

        /// <summary>
        /// With verificarDisponibilidadeEstoque true, which is the default, stock availability is
        /// also checked.
        /// </summary>
        List<EstoqueIndisponivelVendaModel> ObterListaVeiculosIndisponivelParaVenda(
            int empresa, int revenda, bool verificarDisponibilidadeEstoque = true);
    }
}
