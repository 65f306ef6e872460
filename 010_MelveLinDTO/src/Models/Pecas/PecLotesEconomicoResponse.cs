/*
 * Economic-lot result that carries the discount tiers as a list of code, discount and quantity
 * entries rather than numbered properties. It also adds purchase-lot and supplier fields.
 */
#nullable disable
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas;

public class PecLotesEconomicoResponse
{
    [Required]
    public int Empresa { get; set; }

    [Required]
    public string CodLote { get; set; }

    [Required]
    public string DesLote { get; set; }

    [RegularExpression("[SN]", ErrorMessage = "Apenas S ou N.")]
    public char? MultimarcasGm { get; set; }

    public int? QuantidadeMultimarcas { get; set; }

    public int? ColunaItem { get; set; }

    public int? LoteCompra { get; set; }

    public double? DescontoMaximo { get; set; }

    public string CodigoFornecedor { get; set; }

    public string NomeFornecedor { get; set; }

    /// <summary>
    /// With nullable checks disabled, this list may be null as well as empty, so readers should
    /// check both.
    /// </summary>
    public List<LotesEconomicosDescontoModel> ListaLotes { get; set; }
}

public class LotesEconomicosDescontoModel
{
    public int Codigo { get; set; }

    public double? Desconto { get; set; }

    public int? Quantidade { get; set; }
}
