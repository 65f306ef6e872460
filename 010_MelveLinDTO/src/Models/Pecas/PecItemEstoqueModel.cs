/*
 * Adds the public code, edition, description, usage text, prices and entry/exit tax codes to the
 * stock-item key, each mapped to its column.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas;

public class PecItemEstoqueModel: PecItemEstoqueBaseModel
{
    [Required]
    [MaxLength(20)]
    [Column("ITEM_ESTOQUE_PUB")]
    public string ItemEstoquePub { get; set; }

    [MaxLength(24)]
    [Column("ITEM_EDICAO")]
    public string ItemEdicao { get; set; }

    [Required]
    [MaxLength(90)]
    [Column("DES_ITEM_ESTOQUE")]
    public string DesItemEstoque { get; set; }

    /// <summary>
    /// Capped at 400 characters, the longest text limit in this model.
    /// </summary>
    [MaxLength(400)]
    [Column("UTILIZACAO_ITEM")]
    public string UtilizacaoItem { get; set; }

    /// <summary>
    /// A non-nullable decimal is never null, so Required never rejects it. Only PrecoAVista may be
    /// absent.
    /// </summary>
    [Required]
    [Column("PRECO_PUBLICO_ATUAL")]
    public decimal PrecoPublicoAtual { get; set; }

    [Column("PRECO_A_VISTA")]
    public decimal? PrecoAVista { get; set; }

    [Required]
    [Column("PRECO_GARANTIA")]
    public decimal PrecoGarantia { get; set; }

    [Required]
    [Column("CODIGO_TRIBUTACAO_E")]
    public int CodigoTributacaoE { get; set; }

    [Required]
    [Column("CODIGO_TRIBUTACAO_S")]
    public int CodigoTributacaoS { get; set; }
}
