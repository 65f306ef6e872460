/*
 * Define record shapes keyed by chassis and issue date. OfiVWOSModel extends an unvalidated
 * chassis and date pair. OfiVwOsBaseModel adds digit-range and length checks on top of the
 * required key in OfiVwOsExcluirModel. OssGMModel carries an order number with its issue date as
 * text.
 */
using MelveLin.Utils.CNPComponentes;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina;

public class OfiVWOSPadraoModel
{
    public string Chassi { get; set; }
    public DateTime DtaEmissao { get; set; }
}

public class OfiVWOSModel : OfiVWOSPadraoModel
{
    public int Usuario { get; set; }
    public int Empresa { get; set; }
    public int Revenda { get; set; }
    public string NomeRevenda { get; set; }
    public int? NroOS { get; set; }
    public int? Kilometragem { get; set; }
    public string DN { get; set; }
}

/// <summary>
/// Inherits the required Chassi (at most 17 characters) and DataEmissao. A valid instance therefore
/// needs both, plus Usuario, Empresa and Revenda within their digit ranges. An int cannot be null,
/// so Required never rejects these fields: an omitted value stays 0, which each range accepts.
/// </summary>
public class OfiVwOsBaseModel : OfiVwOsExcluirModel
{
    [Required]
    [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
    public int Usuario { get; set; }

    [Required]
    [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
    public int Empresa { get; set; }

    [Required]
    [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
    public int Revenda { get; set; }

    [MaxLength(50)]
    public string? NomeRevenda { get; set; }

    public int? NumeroOs { get; set; }

    public int? Kilometragem { get; set; }

    [MaxLength(6)]
    public string DN { get; set; }
}

/// <summary>
/// Holds only the two key fields, so a request built on this class can name a record without any
/// other data.
/// </summary>
public class OfiVwOsExcluirModel
{
    [Required]
    [MaxLength(17)]
    public string Chassi { get; set; }

    [Required]
    public DateTime DataEmissao { get; set; }
}

public class OssGMModel
{
    public int Empresa { get; set; }
    public int Revenda { get; set; }
    public long Contato { get; set; }
    public int NumeroOS { get; set; }
    public string DataEmissao { get; set; }
}
