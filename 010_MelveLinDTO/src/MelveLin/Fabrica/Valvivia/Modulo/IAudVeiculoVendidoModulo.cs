/*
 * Declares deletion by company and vehicle and insertion from an AudVeiculoVendidoModel, both run
 * on the caller's IDbTransaction.
 */
namespace MelveLin.Fabrica.Valvivia.Modulo;

using System.Data;
using MelveLin.DTO.Models.Fabrica.Valvivia;

public interface IAudVeiculoVendidoModulo
{
    void ExcluirVeiculoVendido(int empresa, string veiculo, IDbTransaction transaction);

    void IncluirVeiculoVendido(AudVeiculoVendidoModel model, IDbTransaction transaction);
}
