/*
 * One log category, numbered 1, for vehicle proposal movements.
 */
using System.ComponentModel;

namespace MelveLin.DTO.Models.SisLog;

public enum EnumListaOperacoesIntegracaoSalesForceHyundai
{
    [Description("Movimentações de propostas de veiculos")] PropostaVeiculo = 1,
}
