using System;
using MelveLin.DTO.Models.Veiculo;

namespace MelveLin.DTO.Interfaces.VeiculoCompartilhado
{
    /// <summary>
    /// Shared vehicle calculations.
    /// </summary>
    public interface IVeiculoCompartilhadoModulo
    {
        /// <summary>
        /// The parameter object is a settable property, so its state is shared by every call on the
        /// instance.
        /// </summary>
        ParametroCompartilhado Parametro { get; set; }

        /// <summary>
        /// VEI_ReferenciaDisponibilidade
        /// </summary>
        /// <param name="pfVeiculo">Veículo</param>
        /// <param name="pfFormula">Fórmula</param>
        /// <param name="pfEmpresa">Empresa</param>
        /// <param name="pfLinha">Linha</param>
        /// <param name="pfDataProcessamento">Data de processamento</param>
        /// <returns></returns>
        DateTime BuscaReferencia(string pfVeiculo, string pfFormula, int pfEmpresa, int pfLinha,
          DateTime pfDataProcessamento);

        /// <summary>
        /// BuscaIncidencia
        /// </summary>
        /// <param name="data">Recebe parâmetros</param>
        /// <returns></returns>
        decimal BuscaIncidencia(BuscaIncidenciaData data);

        /// <summary>
        /// Responsável por calcular o valor em relação a disponibilidade do veículo
        /// </summary>
        /// <param name="data">Recebe parâmetros</param>
        /// <returns></returns>
        decimal CalculaValorPresente(CalculaValorPresenteData data);
    }
}
