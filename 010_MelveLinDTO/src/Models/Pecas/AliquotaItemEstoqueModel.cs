/*
 * Pairs a non-nullable double IPI rate with an optional single-character IpiVenda flag.
 */
namespace MelveLin.DTO.Models.Pecas;

public class AliquotaItemEstoqueModel
{
    public double AliquotaIpi { get; set; }
    public char? IpiVenda { get; set; }
}
