/*
 * Declares vehicle appraisal reads: two vehicle-consultation lists for appraisal inclusion built
 * from one filter type, the approved appraisal for a chassis, and one appraisal by number.
 */
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Models.Veiculo.Atendimento;
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Models.VeiculoCompartilhado;

namespace MelveLin.DTO.Interfaces.Veiculos
{
    public interface IVeiAvaliacaoModulo
    {
        /// <summary>
        /// Only this list and the approved-appraisal read accept a transaction.
        /// </summary>
        List<VeiConsultaVeiculoModel> ObterListaVeiConsultaVeiculoInclusaoAvaliacao(VeiFiltroConsultaVeiculoModel filtro, IDbTransaction transaction = null);
        List<VeiConsultaVeiculoModel> ObterInformacoesListaVeiConsultaVeiculoInclusaoAvaliacao
            (VeiFiltroConsultaVeiculoModel filtro);

        /// <summary>
        /// Keyed by company and chassis string, not by appraisal number like ObterVeiAvaliacao.
        /// </summary>
        VeiAvaliacaoModel ObterAvaliacaoAprovada(int empresa, string chassi, IDbTransaction transaction = null);
        VeiAvaliacaoModel ObterVeiAvaliacao(int empresa, int avaliacao);
    }
}
