/*
 * Details of a stock item requested for cancellation, with the quantity also exposed as a whole
 * number.
 */
namespace MelveLin.DTO.Models.Geral;

public class PecaSolicitadaParaCancelamentoModel
{
    public long NumeroOrcamento { get; set; }
    public int Empresa { get; set; }
    public int Revenda { get; set; }
    public long Contato { get; set; }

    public int CodigoItemEstoque { get; set; }

    public int NumeroSolicitacao { get; set; }

    public int NumeroLancamento { get; set; }

    public int Situacao { get; set; }

    public decimal Quantidade { get; set; }

    /// <summary>
    /// Computed on every read: the decimal-to-int cast truncates toward zero, e.g. 2.7 gives 2 and
    /// -1.5 gives -1. A value beyond int range throws OverflowException.
    /// </summary>
    public int QuantidadeInteira { get { return (int)Quantidade; } }

    public string NomeItemEstoque { get; set; }

    public string ItemEstoqueDescricao { get; set; }

    /// <summary>
    /// Held as a nullable double, unlike the decimal Quantidade.
    /// </summary>
    public double? QuantidadeAlocada { get; set; }
}
