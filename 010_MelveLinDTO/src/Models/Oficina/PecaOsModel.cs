/*
 * ConsultaMntPecaOsRequest addresses a lookup by Empresa, Revenda, NroOS, NroLancamento and
 * Usuario. ConsultaMntPecaOsResult returns an OfiPecaOSModel and an OfiPecaSolicitadaModel
 * together with Valor and three bool flags. The other classes are small item and quantity shapes
 * with ranged ItemEstoque and nullable quantities.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina;

public class RetornaQuantidadeItemEstoqueModel
{
    [Required]
    [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
    public int ItemEstoque { get; set; }
    public decimal? Quantidade { get; set; }
}

public class OfiPecaOsLancamentoReferenteItemModel
{
    [Required]
    [MaxLength(20)]
    public string ItemEstoquePub { get; set; }
    public char? SistCodificacaoMb { get; set; }
    [Required]
    [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
    public int ItemEstoque { get; set; }
    public decimal? Quantidade { get; set; }
}

public class ConsultaSomaQtdePecaOsModel
{
    /// <summary>
    /// Qtde is nullable while ValUnitario is required, so a sum row can carry a price with no
    /// quantity.
    /// </summary>
    public decimal? Qtde { get; set; }
    [Required]
    public decimal ValUnitario { get; set; }
}

public class ConsultaMntPecaOsRequest
{
    public int Empresa { get; set; }
    public int Revenda { get; set; }
    public int NroOS { get; set; }
    public int NroLancamento { get; set; }
    public int Usuario { get; set; }
}

public class ConsultaMntPecaOsResult
{
    public OfiPecaOSModel InfoPecaOs { get; set; }
    public OfiPecaSolicitadaModel InfoPecaSolicitada { get; set; }
    public decimal Valor { get; set; }
    public bool CodItemPedidoCompraVisible { get; set; }
    public bool OrdemCompraClienteVisible { get; set; }
    public bool MecanicoEnabled { get; set; }
}

/// <summary>
/// Inherits the five key fields of ConsultaMntPecaOsRequest and adds Descricao plus the same two
/// model types that ConsultaMntPecaOsResult holds.
/// </summary>
public class GravaMntPecaOsRequest : ConsultaMntPecaOsRequest
{
    public string Descricao { get; set; }
    public OfiPecaOSModel InfoPecaOs { get; set; }
    public OfiPecaSolicitadaModel InfoPecaSolicitada { get; set; }
}
