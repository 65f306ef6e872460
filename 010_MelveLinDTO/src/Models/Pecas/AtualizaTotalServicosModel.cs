/*
 * Request and response shapes for recalculating a kit's service totals. The request adds a revenda
 * code and a pricing mode to the fields it inherits, and the response returns two decimal totals.
 */
#nullable disable
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas;

public class AtualizaTotalServicosRequestModel : PecKitServicosBaseModel
{
    [Required, Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos"), Column("REVENDA")]
    public int Revenda { get; set; }

    /// <summary>
    /// The whole value must be exactly one of A, N, P or S, so lower-case letters and the default
    /// char both fail.
    /// </summary>
    [Required, RegularExpression("[ANPS]", ErrorMessage = "A -> P/ Serviços e Peças  N -> Não Calcula  P -> Para Peças  S -> Para Serviços"), Column("CALCULA_PRECO")]
    public char CalculaPreco { get; set; }
}

public class AtualizaTotalServicosResponseModel
{
    [Column("TOTAL_SERVICOS")]
    public decimal TotalServicos { get; set; }

    [Column("TOTAL_PECAS_SERVICOS")]
    public decimal TotalPecasServicos { get; set; }
}
