/*
 * Strategy contract returning a Valor and Fator pair, optionally given an
 * IVeiculoCompartilhadoModulo, which is null by default.
 */
namespace MelveLin.DTO.Models.Veiculo.ConsultaCustoVeiculo.Strategies;

public interface IVeiculoIncidenciaCalculoStrategy
{
    (decimal Valor, decimal Fator) Execute(MelveLin.DTO.Interfaces.VeiculoCompartilhado.IVeiculoCompartilhadoModulo? modulo = null);
}
