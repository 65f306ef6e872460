/*
 * Defines request and response shapes for a filtered lookup keyed by Empresa, Revenda and
 * EmpresaRevenda. Three request types inherit that key and repeat the same optional filters,
 * checked by DataAnnotations: NumeroNotaFiscal, SerieNotaFiscal, a date range, NroOs and
 * TipoGarantia. They also share a required Armazem list. Only the Buscar request adds a flag
 * hidden from JSON. Its response carries report bytes and a FileContentResult alongside the rows
 * and the two status fields that the Consulta response also returns.
 */
using MelveLin.DTO.Models.Oficina;
using Microsoft.AspNetCore.Mvc;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Text.Json.Serialization;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA;

/// <summary>
/// EmpresaRevenda is a required string with no initializer, so Required rejects it when it is null,
/// empty or whitespace. The two ints can never be null.
/// </summary>
public class ConPecasGarantiaBaseModel
{
    [Required]
    [Column("EMPRESA")]
    public int Empresa { get; set; }

    [Required]
    [Column("REVENDA")]
    public int Revenda { get; set; }

    [Required]
    [Column("EMPRESA_REVENDA")]
    public string EmpresaRevenda { get; set; }
}

public class BuscarConPecasGarantiaRequestModel : ConPecasGarantiaBaseModel
{
    /// <summary>
    /// The upper bound does not fit in an int, so the double overload of Range applies.
    /// 999999999999 passes, 1000000000000 fails, and null passes because Range skips null values.
    /// </summary>
    [Range(0, 999999999999, ErrorMessage = "Número da nota fiscal pode ter um máximo de 12 digitos")]
    public long? NumeroNotaFiscal { get; set; }

    [MaxLength(5, ErrorMessage = "Número máximo de caracteres da série da nota fiscal deve ser de 5.")]
    public string? SerieNotaFiscal { get; set; }

    /// <summary>
    /// DtaInicial and DtaFinal can each be null on their own, and no attribute relates the two
    /// dates.
    /// </summary>
    [Column("DTAINICIAL")]
    public DateTime? DtaInicial { get; set; }

    [Column("DTAFINAL")]
    public DateTime? DtaFinal { get; set; }

    [Column("NRO_OS")]
    public int? NroOs { get; set; }

    /// <summary>
    /// Null also passes Range, so this filter can be omitted, while a value of 2 fails.
    /// </summary>
    [Column("TIPO_GARANTIA")]
    [Range(0, 1, ErrorMessage = "Tipo de Garantia só pode ser colocado (0 = Normal --> 1 = Remessa Antecipada)")]
    public int? TipoGarantia { get; set; }

    /// <summary>
    /// Required checks only for null here, so an empty list still passes validation.
    /// </summary>
    [Required]
    [Column("ARMAZEM")]
    public List<int> Armazem { get; set; }

    /// <summary>
    /// The System.Text.Json JsonIgnore keeps this flag out of both serialization and
    /// deserialization. A request body therefore cannot set it, and it stays false unless code
    /// assigns it.
    /// </summary>
    [JsonIgnore]
    [Column("HABILITA_ARQWUIVO_RELATORIO")]
    public bool HabilitaArquivoRelatorio { get; set; } = false;
}

/// <summary>
/// DadosRelatorio holds raw bytes, and DadosArquivo wraps file content as an ASP.NET Core
/// FileContentResult. The other three members match ConsultaPecasGarantiaResponseModel.
/// </summary>
public class BuscarConPecasGarantiaResponseModel
{
    public byte[] DadosRelatorio { get; set; }
    public FileContentResult DadosArquivo { get; set; }
    public List<ResultConPecasGarantia> ResultadoDataSet { get; set; }
    public string strInformacaoRegistro { get; set; }
    public bool blnHabilitaImprimir { get; set; }
}

/// <summary>
/// Same filters and validation rules as BuscarConPecasGarantiaRequestModel, without the JSON-hidden
/// flag.
/// </summary>
public class ConsultaPecasGarantiaRequestModel : ConPecasGarantiaBaseModel
{
    [Range(0, 999999999999, ErrorMessage = "Número da nota fiscal pode ter um máximo de 12 digitos")]
    public long? NumeroNotaFiscal { get; set; }

    [MaxLength(5, ErrorMessage = "Número máximo de caracteres da série da nota fiscal deve ser de 5.")]
    public string? SerieNotaFiscal { get; set; }

    [Column("DTAINICIAL")]
    public DateTime? DtaInicial { get; set; }

    [Column("DTAFINAL")]
    public DateTime? DtaFinal { get; set; }

    [Column("NRO_OS")]
    public int? NroOs { get; set; }

    [Column("TIPO_GARANTIA")]
    [Range(0, 1, ErrorMessage = "Tipo de Garantia só pode ser colocado (0 = Normal --> 1 = Remessa Antecipada)")]
    public int? TipoGarantia { get; set; }

    /// <summary>
    /// As in the other requests, a null Armazem fails validation but an empty list passes.
    /// </summary>
    [Required]
    [Column("ARMAZEM")]
    public List<int> Armazem { get; set; }
}

/// <summary>
/// Returns the rows and the two status fields, without the report bytes or file that the Buscar
/// response carries.
/// </summary>
public class ConsultaPecasGarantiaResponseModel
{ 
    public List<ResultConPecasGarantia> ResultadoDataSet { get; set; }
    public string strInformacaoRegistro { get; set; }
    public bool blnHabilitaImprimir { get; set; }
}

/// <summary>
/// Carries the same filters under the same rules, so these three requests accept and reject the
/// same input.
/// </summary>
public class ImprimirRelatorioConsultaPecasGarantiaRequestModel : ConPecasGarantiaBaseModel
{
    [Range(0, 999999999999, ErrorMessage = "Número da nota fiscal pode ter um máximo de 12 digitos")]
    public long? NumeroNotaFiscal { get; set; }

    [MaxLength(5, ErrorMessage = "Número máximo de caracteres da série da nota fiscal deve ser de 5.")]
    public string? SerieNotaFiscal { get; set; }

    [Column("DTAINICIAL")]
    public DateTime? DtaInicial { get; set; }

    [Column("DTAFINAL")]
    public DateTime? DtaFinal { get; set; }

    [Column("NRO_OS")]
    public int? NroOs { get; set; }

    [Column("TIPO_GARANTIA")]
    [Range(0, 1, ErrorMessage = "Tipo de Garantia só pode ser colocado (0 = Normal --> 1 = Remessa Antecipada)")]
    public int? TipoGarantia { get; set; }

    [Required]
    [Column("ARMAZEM")]
    public List<int> Armazem { get; set; }
}
