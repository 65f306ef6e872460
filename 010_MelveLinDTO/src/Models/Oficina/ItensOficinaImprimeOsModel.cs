/*
 * Line item for printing a service order, combining stock item, tax, contact and discount fields,
 * with DataAnnotations rules that a validator checks when it runs. The Range limits express digit
 * counts: 0 to 9999999 admits any seven-digit value, so 10000000 fails. Required on the
 * non-nullable numeric members is always satisfied because they can never be null, so only their
 * Range checks reject values.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina;

public class ItensOficinaImprimeOsModel
{
    [Required]
    [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
    public int NroOs { get; set; }

    [MaxLength(24)]
    public string? ItemEdicao { get; set; }

    [Required]
    [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
    public int CodigoItemEstoque { get; set; }

    [Required]
    [MaxLength(90)]
    public string DescricaoItemEstoque { get; set; } = null!;

    public long? PosicaoFiscal { get; set; }

    [Required]
    [MaxLength(20)]
    public string ItemEstoquePub { get; set; } = null!;

    [Required]
    [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
    public int CodigoTributacaoS { get; set; }

    public int? CodigoTributacaoBonif { get; set; }

    public int? ClienteEmissaoNf { get; set; }

    public int? ClienteFaturamento { get; set; }

    public int? Departamento { get; set; }

    public char? IpiVenda { get; set; }

    /// <summary>
    /// Required cannot reject a double, so 0 passes, and no range is set.
    /// </summary>
    [Required]
    public double AliquotaIpi { get; set; }

    [Required]
    [MaxLength(2000)]
    public string DesContato { get; set; } = null!;

    /// <summary>
    /// Required rejects null, empty and whitespace-only strings by default, and no length limit
    /// applies.
    /// </summary>
    [Required]
    public string AtivoPassivo { get; set; } = null!;

    /// <summary>
    /// Because 9999999999 exceeds int, this Range uses the double-based constructor, so a value of
    /// 10000000000 fails.
    /// </summary>
    [Required]
    [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
    public long TipoContato { get; set; }

    [Required]
    [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
    public long SubTipoContato { get; set; }

    [Required]
    [Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
    public int FormaContato { get; set; }

    public int? OrigemTrafego { get; set; }

    public int? Vendedor { get; set; }

    [Required]
    [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
    public long Contato { get; set; }

    [Required]
    [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
    public int ItemEstoque { get; set; }

    [Required]
    [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
    public int NroLancamento { get; set; }

    [Required]
    [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
    public int NroSolicitacao { get; set; }

    /// <summary>
    /// Defaults to 1 when the sender omits it, while the other non-nullable numeric members default
    /// to 0.
    /// </summary>
    public int IndTot { get; set; } = 1;
    public double? ValDesconto { get; set; }

    public double? PerDesconto { get; set; }

    public double? ValDescontoFranquia { get; set; }

    public decimal? Valor { get; set; }

    public double? Quantidade { get; set; }
}
