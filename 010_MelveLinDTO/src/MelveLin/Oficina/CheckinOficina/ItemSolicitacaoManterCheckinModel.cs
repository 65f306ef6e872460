/*
 * One part or service line inside a request saved with a check-in, with amounts kept as strings
 * checked by pattern.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.Oficina.CheckinOficina;

public class ItemSolicitacaoManterCheckinModel
{
    [Range(0, 9999999)]
    public string CodigoItem { get; set; }

    public string DescricaoItem { get; set; }

    /// <summary>
    /// The pattern must match the whole value, so only exactly PCA or SRV passes; a null or empty
    /// value is not rejected here.
    /// </summary>
    [RegularExpression("PCA|SRV", ErrorMessage = "PCA -> Peça  SRV -> Serviço")]
    public string TipoItem { get; set; }

    /// <summary>
    /// Up to 11 integer digits and up to 2 decimals after a dot: "150.5" passes, while "150,50" and
    /// "1.234" fail.
    /// </summary>
    [RegularExpression(@"^[0-9]{0,11}(\.[0-9]{0,2})?$", ErrorMessage = "Valor com formato inválido. Valor máximo: 00000000000.00")]
    public string? ValorUnitario { get; set; }

    [RegularExpression(@"^[0-9]{0,7}(\.[0-9]{0,2})?$", ErrorMessage = "Valor com formato inválido. Valor máximo: 000000000.00")]
    public string? QuantidadeItem { get; set; }

    public string TotalItem { get; set; }

    [MaxLength(5)]
    public string? CodigoPacote { get; set; }

    [Range(0, 99999)]
    public int NroLancamento { get; set; }
}
