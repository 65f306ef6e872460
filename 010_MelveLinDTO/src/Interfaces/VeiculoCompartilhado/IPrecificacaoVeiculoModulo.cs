/*
 * Declares vehicle pricing: one call verifies pricing and another looks it up. Both return the
 * same pricing result model.
 */
using MelveLin.DTO.Models.Veiculo;

namespace MelveLin.DTO.Interfaces.VeiculoCompartilhado
{
    public interface IPrecificacaoVeiculoModulo
    {
        PrecificacaoRetornoModel VerificaPrecificacao(VerificaPrecificacaoVeiculoModel request);

        PrecificacaoRetornoModel BuscaPrecificacaoVeiculo(PrecificacaoVeiculoModel request);
    }
}
