/*
 * Pairs quoted and committed quantities as decimals, so fractional amounts are kept.
 */
namespace MelveLin.DTO.Models.Geral;

public class ConfereEstoqueOrcamentoModel
{
    public decimal QuantidadeOrcada { get; set; }
    public decimal QuantidadeComprometida { get; set; }
}
