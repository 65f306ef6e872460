/*
 * Models for requested parts keyed by Empresa, Revenda, Contato, NroSolicitacao and NroLancamento.
 * Two separate hierarchies repeat those key fields. The Excl chain has no validation attributes
 * and grows from the key to item values to display text. OfiPecaSolicitadaBaseModel adds Usuario
 * and [Required] markers, and it is extended by a broad nullable model and a narrower insert
 * model.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina;

public class OfiPecaSolicitadaExclBaseModel
{
    public int Empresa { get; set; }
    public int Revenda { get; set; }
    public long Contato { get; set; }
    public int NroSolicitacao { get; set; }
    public int NroLancamento { get; set; }
}

public class OfiPecaSolicitadaExclModel : OfiPecaSolicitadaExclBaseModel
{
    public int? ItemEstoque { get; set; }
    public decimal? Quantidade { get; set; }
    public decimal? ValUnitario { get; set; }
    public decimal? ValDesconto { get; set; }
    public decimal? PerDesconto { get; set; }
}

/// <summary>
/// Adds ItemEstoquePub and DescricaoItem text on top of the item values inherited from
/// OfiPecaSolicitadaExclModel.
/// </summary>
public class OfiPecaSolicitadaExclDadosModel : OfiPecaSolicitadaExclModel
{
    public string ItemEstoquePub { get; set; }
    public string DescricaoItem { get; set; }
}



public class OfiPecaSolicitadaBaseModel
{
    /// <summary>
    /// [Required] on a non-nullable int or long never fails, because the default 0 is not null. A
    /// missing key value arrives as 0 and still passes validation.
    /// </summary>
    [Required]
    public int Empresa { get; set; }

    [Required]
    public int Revenda { get; set; }

    [Required]
    public long Contato { get; set; }

    [Required]
    public int NroSolicitacao { get; set; }

    [Required]
    public int NroLancamento { get; set; }

    public int Usuario { get; set; }

}

public class OfiPecaSolicitadaModel : OfiPecaSolicitadaBaseModel
{
    public string MotivoCancelamento { get; set; }
    public int? RevendaEstoque { get; set; }
    public string Romaneio { get; set; }
    public int? Situacao { get; set; }
    public int? Kit { get; set; }
    public int? ItemEstoque { get; set; }
    public decimal? Quantidade { get; set; }
    public decimal? QtdAlocada { get; set; }
    public decimal? ValUnitario { get; set; }
    public decimal? ValDesconto { get; set; }
    public decimal? PerDesconto { get; set; }
    public decimal? ValAjustado { get; set; }
    public string TipoDesconto { get; set; }
    public DateTime? DtaSolicitacao { get; set; }
    public string OrdemCompraCliente { get; set; }
    public string ItemEstoquePubPaf { get; set; }
    public int? TipoPedidoRenault { get; set; }
    public int? NroOSRenault { get; set; }
    public string SemEstoque { get; set; }
    public int? ColdItemPedidoCompra { get; set; }
    public string OIID_ILS { get; set; }
    public long? PecaFabrica { get; set; }
    public string AtualizarPreco { get; set ;}
    public char? ItemRecon { get; set; }
    public int? Mecanico { get; set; }
    public string Descricao { get; set; }
    public long? Aprovacao { get; set; }
    /// <summary>
    /// Initialized to 1, so a new instance carries 1 rather than 0 unless it is set explicitly.
    /// </summary>
    public int IndTot { get; set; } = 1;

}

/// <summary>
/// Unlike OfiPecaSolicitadaModel, ItemEstoque, Quantidade and ValUnitario are non-nullable here, so
/// they always hold a number, 0 when unset. The discounts, TipoDesconto, Kit and Mecanico stay
/// optional.
/// </summary>
public class OfiPecaSolicitadaInsereModel : OfiPecaSolicitadaBaseModel
{
    [Required]
    public int ItemEstoque { get; set; }

    [Required]
    public decimal Quantidade { get; set; }

    [Required]
    public decimal ValUnitario { get; set; }

    public decimal? ValDesconto { get; set; }
    public decimal? PerDesconto { get; set; }
    public string TipoDesconto { get; set; }
    public int? Kit { get; set; }
    public int? Mecanico { get; set; }
}
