/*
 * Request and response models for fulfilled service records. They cover a configuration flag, list
 * filters and the six-field key of one invoice. Detail items hide their tax and cost fields from
 * Newtonsoft.Json output, and list rows carry invoice, customer and auto-search order data.
 */
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Pecas;

public class PecConfiguracaoAtendimentosAtendidos
{
    public bool RevendaUsaAutoBusca { get; set; }
}

/// <summary>
/// Only company and branch are required and bounded. The remaining filters are nullable, so a
/// request may leave any of them out.
/// </summary>
public class PecParametrosAtendimentosAtendidosModel
{
    [Required]
    [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
    public int Empresa { get; set; }
    [Required]
    [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
    public int Revenda { get; set; }
    public int? Usuario { get; set; }
    public int? Cliente { get; set; }
    public int? ContatoInicial { get; set; }
    public int? ContatoFinal { get; set; }
    public DateTime? DataInicial { get; set; }
    public DateTime? DataFinal { get; set; }
    public bool? ListarTodosAtendimentosAutoBusca { get; set; }
    public long? OrderIdAutoBusca { get; set; }
}

/// <summary>
/// Identifies one invoice by six required key fields, each with the same bounds as the storage
/// models.
/// </summary>
public class PecParametrosAtendimentosAtendidosDetalhesModel
{
    [Required]
    [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
    public int Empresa { get; set; }
    [Required]
    [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
    public int Revenda { get; set; }
    [Required]
    [Range(0, 999999999999, ErrorMessage = "Campo pode ter no máximo de 12 digitos")]
    public long NumeroNotaFiscal { get; set; }
    [Required]
    [MaxLength(5)]
    public string SerieNotaFiscal { get; set; }
    [Required]
    [MaxLength(3)]
    public string TipoTransacao { get; set; }
    [Required]
    [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
    public int Contador { get; set; }
}

/// <summary>
/// One invoice item line. The properties marked JsonIgnore are skipped by Newtonsoft.Json, so
/// clients receive only code, description, quantity, discount and total.
/// </summary>
public class PecAtendimentosAtendidosDetalhesItens
{
    public string ItemEstoquePub { get; set; }
    public string DesItemEstoque { get; set; }
    public double Quantidade { get; set; }
    public double? ValDesconto { get; set; }
    public double ValTotalRealItem { get; set; }
    [JsonIgnore]
    public double ValIcms { get; set; }
    [JsonIgnore]
    public double ValPis { get; set; }
    [JsonIgnore]
    public double ValCofins { get; set; }
    [JsonIgnore]
    public double ValDescontoFranquia { get; set; }
    [JsonIgnore]
    public double ValCustoMedio { get; set; }
    [JsonIgnore]
    public double ValFrete { get; set; }
}
/// <summary>
/// One row in the list of fulfilled records. Nullable fields stay null when the invoice has no
/// contact, total, coupon, department, customer or auto-search order.
/// </summary>
public class PecAtendimentosAtendidosModel
{
    public int Empresa { get; set; }
    public int Revenda { get; set; }
    public long? Contato { get; set; }
    public string NomeCliente { get; set; }
    public DateTime DtaEntradaSaida { get; set; }
    public long NumeroNotaFiscal { get; set; }
    public string SerieNotaFiscal { get; set; }
    public string TipoTransacao { get; set; }
    public int Contador { get; set; }
    public string NomeUsuario { get; set; }
    public string DescricaoTipoTransacao { get; set; }
    public double? TotalNotaFiscal { get; set; }
    public int? NumeroCooCupom { get; set; }
    public int? ContadorCupomFiscal { get; set; }
    public int? Departamento { get; set; }
    public int? Cliente { get; set; }
    public long? OrderIdAutoBusca { get; set; }
    public string StatusAutoBusca { get; set; }
    public long? PublicId { get; set; }
    public string ShipmentCode { get; set; }
}
