/*
 * Groups three nullable double IPI figures for one item: rate, base and value.
 */
namespace MelveLin.DTO.Models.Pecas;

public class AliquotaIpiNfDevolucaoItemModel
{
    public double? AliquotaIpiNf { get; set; }
    public double? ValorBaseIpiNf { get; set; }
    public double? ValorIpiNf { get; set; }
}
