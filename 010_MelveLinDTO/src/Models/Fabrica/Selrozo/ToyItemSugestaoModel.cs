/*
 * Describes purchase-suggestion items at growing levels of detail. ToyItemSugestaoModel holds the
 * keyed quantities and unit price, ToyItemSugestaoDetalhes adds item text and lot data, and
 * ToyItemSugestaoRelatorio adds averages and grouping. Separate shapes carry a batch of item
 * quantities for one suggestion, a per-item BO pending count, and a list of stock item numbers of
 * one suggestion for exclusion.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.Selrozo;

/// <summary>
/// ToyItemSugestao: Itens da sugestão de compras
/// </summary>
public class ToyItemSugestaoModel
{
    /// <summary>
    /// Four [Key] properties form a composite key: empresa, revenda, sugestao and itemEstoque
    /// together identify one item row.
    /// </summary>
    [Key]
    public int empresa { get; set; }

    [Key]
    public int revenda { get; set; }

    [Key]
    public int sugestao { get; set; }

    [Key]
    public int itemEstoque { get; set; }

    /// <summary>
    /// [Required] on a non-nullable double or int never fails, because an absent value is 0. Only
    /// the Range attributes below reject values, so precoUnitario and quantidade accept negatives.
    /// </summary>
    [Required]
    public double precoUnitario { get; set; }

    [Required]
    public int quantidade { get; set; }

    /// <summary>
    /// This field and each quantity field after it accept 0 through 99999 inclusive. For example,
    /// -1 and 100000 fail validation.
    /// </summary>
    [Required]
    [Range(0, 99999)]
    public int quantidadeSugerida { get; set; }

    [Required]
    [Range(0, 99999)]
    public int quantidadeDisponivel { get; set; }

    [Required]
    [Range(0, 99999)]
    public int quantidadePendente { get; set; }

    [Required]
    [Range(0, 99999)]
    public int quantidadePendenteBO { get; set; }

    [Required]
    [Range(0, 99999)]
    public int quantidadePendenteVOR { get; set; }

    [Required]
    [Range(0, 99999)]
    public int quantidadePendenteURG { get; set; }

    [Required]
    [Range(0, 99999)]
    public int quantidadePendenteESP { get; set; }

    [Required]
    [Range(0, 99999)]
    public int quantidadePendenteBAL { get; set; }

    public ToyItemSugestaoModel() { }

    /// <summary>
    /// Copies only the fourteen properties declared in this class. Passing a
    /// ToyItemSugestaoDetalhes therefore gives a base-level copy without its extra fields, and a
    /// null argument throws NullReferenceException.
    /// </summary>
    public ToyItemSugestaoModel(ToyItemSugestaoModel toyItemSugestao)
    {
        this.empresa = toyItemSugestao.empresa;
        this.revenda = toyItemSugestao.revenda;
        this.sugestao = toyItemSugestao.sugestao;
        this.itemEstoque = toyItemSugestao.itemEstoque;
        this.precoUnitario = toyItemSugestao.precoUnitario;
        this.quantidade = toyItemSugestao.quantidade;
        this.quantidadeSugerida = toyItemSugestao.quantidadeSugerida;
        this.quantidadeDisponivel = toyItemSugestao.quantidadeDisponivel;
        this.quantidadePendente = toyItemSugestao.quantidadePendente;
        this.quantidadePendenteBO = toyItemSugestao.quantidadePendenteBO;
        this.quantidadePendenteVOR = toyItemSugestao.quantidadePendenteVOR;
        this.quantidadePendenteURG = toyItemSugestao.quantidadePendenteURG;
        this.quantidadePendenteESP = toyItemSugestao.quantidadePendenteESP;
        this.quantidadePendenteBAL = toyItemSugestao.quantidadePendenteBAL;
    }
}

/// <summary>
/// ToyItemSugestaoDetalhe: Itens da sugestão de compras com dados extras
/// </summary>
public class ToyItemSugestaoDetalhes : ToyItemSugestaoModel
{
    /// <summary>
    /// MinimumLength = 0 lets an empty string pass, and StringLength also passes null. Only a value
    /// longer than 20 characters fails.
    /// </summary>
    [StringLength(20, MinimumLength = 0)]
    public string itemEstoquePub { get; set; }

    [StringLength(90, MinimumLength = 0)]
    public string desItemEstoque { get; set; }

    /// <summary>
    /// classeEspecial and classeSubClasse are limited to two characters, the same limit as the
    /// special-class fields of ToyItemClasseEspecialModel.
    /// </summary>
    [StringLength(2, MinimumLength = 0)]
    public string classeEspecial { get; set; }

    [StringLength(2, MinimumLength = 0)]
    public string classeSubClasse { get; set; }

    public int loteCompra { get; set; }

    public string desUnidadeMedida { get; set; }

    public double embalagem { get; set; }
}

/// <summary>
/// Adds report figures to the detailed item. grupo and categoria are nullable, so an item may have
/// neither.
/// </summary>
public class ToyItemSugestaoRelatorio : ToyItemSugestaoDetalhes
{
    public double mediaMensal { get; set; }

    public double estoqueIdeal { get; set; }

    public int? grupo { get; set; }

    public string codigoInvertido { get; set; }

    public int? categoria { get; set; }
}

/// <summary>
/// Pairs a stock item with its BO pending quantity, without the suggestion key fields.
/// </summary>
public class ToyItemQtdPendentBO
{

    public int itemEstoque { get; set; }

    public int quantidadePendenteBO { get; set; }

}

/// <summary>
/// Header for a batch that names one suggestion by empresa, revenda and sugestao, with its item
/// lines in sugestaoItens. [Required] rejects a null list, but an empty list passes.
/// </summary>
public class ToyItensSugestaoQuantidade
{
    [Required]
    public int empresa { get; set; }

    [Required]
    public int revenda { get; set; }

    [Required]
    public int sugestao { get; set; }

    [Required]
    public List<ToyItemSugestaoQuantidade> sugestaoItens { get; set; }
}

/// <summary>
/// One item line of the batch: quantidade sits beside quantidadeCorrigir. Only itemEstoque and the
/// two quantities are marked required.
/// </summary>
public class ToyItemSugestaoQuantidade
{
    [Required]
    public int itemEstoque { get; set; }

    public string itemEstoquePub { get; set; }

    public string desItemEstoque { get; set; }

    public int loteCompra { get; set; }

    public double embalagem { get; set; }

    [Required]
    public int quantidade { get; set; }

    [Required]
    public int quantidadeCorrigir { get; set; }
}

/// <summary>
/// Adds class, subclass and special class strings to an item line. Unlike the detailed item, these
/// strings carry no length limits.
/// </summary>
public class ToyItemSugestaoQuantidadeClassificacao : ToyItemSugestaoQuantidade
{
    public string classe { get; set; }

    public string subClasse { get; set; }

    public string classeEspecial { get; set; }
}

/// <summary>
/// Names one suggestion and a list of its stock item numbers. No validation attributes are present,
/// so a null list is not rejected here.
/// </summary>
public class ToyItemSugestaoExclusao
{
    public int empresa { get; set; }

    public int revenda { get; set; }

    public int sugestao { get; set; }
    public List<int> listaItemEstoque { get; set; }
}
