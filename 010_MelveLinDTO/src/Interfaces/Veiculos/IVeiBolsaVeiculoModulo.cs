/*
 * Declares one vehicle-consultation listing, sharing its filter and result model with the
 * appraisal module.
 */
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Models.Veiculo.Atendimento;
using System.Collections.Generic;

namespace MelveLin.DTO.Interfaces.Veiculos
{
    public interface IVeiBolsaVeiculoModulo
    {
        List<VeiConsultaVeiculoModel> ObterInformacoesListaVeiConsultaVeiculoBolsa(VeiFiltroConsultaVeiculoModel filtro);
    }
}
