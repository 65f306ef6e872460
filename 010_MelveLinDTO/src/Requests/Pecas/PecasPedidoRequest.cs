/*
 * Three requests around a Pedido, all keyed by Empresa and Revenda: one item with its Situacao,
 * the Pedido with optional Forcecedor and PrevisaoEntrega strings, and an OrdemCompra reference.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Requests.Pecas;

public class ItemPedidoRequest
{
    [Required]
    public int Empresa { get; set; }
    [Required]
    public int Revenda { get; set; }
    /// <summary>
    /// MaxLength(7) accepts "P123456", which has seven characters, and rejects an eighth; Required
    /// also rejects null or empty text.
    /// </summary>
    [Required]
    [MaxLength(7)]
    public string Pedido { get; set; }
    [Required]
    public int ItemEstoque { get; set; }
    /// <summary>
    /// A plain char with no validation, so an omitted Situacao reads as '\0'.
    /// </summary>
    public char Situacao { get; set; }
}

public class PecasPedidoRequest
{
    [Required]
    [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
    [Column("EMPRESA")]
    public int Empresa { get; set; }

    [Required]
    [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
    [Column("REVENDA")]
    public int Revenda { get; set; }

    [Required]
    [MaxLength(7)]
    [Column("PEDIDO")]
    public string? Pedido { get; set; }
    public string? Forcecedor { get; set; }
    public string? PrevisaoEntrega { get; set; }
}

public class PecasPedidoOrdemCompraRequest
{
    [Required]
    [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
    [Column("EMPRESA")]
    public int Empresa { get; set; }
    
    [Required]
    [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
    [Column("REVENDA")]
    public int Revenda { get; set; }
    
    /// <summary>
    /// The range 0 to 9999999 caps OrdemCompra at seven digits: 9999999 passes and 10000000 fails.
    /// </summary>
    [Required]
    [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
    [Column("ORDEM_COMPRA")]
    public int OrdemCompra { get; set; }
}
