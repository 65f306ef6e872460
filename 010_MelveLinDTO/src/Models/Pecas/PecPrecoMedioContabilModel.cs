/*
 * Holds a stock value and an accounting quantity as plain doubles.
 */
namespace MelveLin.DTO.Models.Pecas;
public class PecPrecoMedioContabilModel
{
    public double ValorEstoque { get; set; }

    public double QuantidadeContabil { get; set; }
}
