/*
 * Models for the SG header row keyed by Empresa, Revenda and NroOs, plus search, response and
 * check shapes. RennotiaSgCapaModel adds the SG number, chassis, mileage, client, dates and
 * single-char flags to the key. The update model pairs a full new record with the old key, and the
 * structure class carries those two halves. ConsultaSGRequest holds search filters,
 * ConsultaSGResponse extends a header with client name and origin, and the remaining classes are
 * row shapes for item, service and total checks.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA;

public class RennotiaSgCapaBaseModel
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
    [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
    [Column("NRO_OS")]
    public int NroOs { get; set; }
}

public class RennotiaSgCapaModel : RennotiaSgCapaBaseModel
{
    /// <summary>
    /// Range 0 to 999999999999 allows twelve digits, more than an int can hold, hence the long. A
    /// value of 1000000000000 fails.
    /// </summary>
    [Required]
    [Range(0, 999999999999, ErrorMessage = "Campo pode ter no máximo de 12 digitos")]
    [Column("NRO_SG")]
    public long NroSg { get; set; }

    /// <summary>
    /// [Required] rejects null, empty and whitespace-only text by default, and MaxLength(17)
    /// rejects an 18-character chassis.
    /// </summary>
    [Required]
    [MaxLength(17)]
    [Column("CHASSI")]
    public string Chassi { get; set; }

    [Required]
    [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
    [Column("QUILOMETRAGEM")]
    public int Quilometragem { get; set; }

    [Required]
    [Range(0, 99999999, ErrorMessage = "Campo pode ter no máximo de 8 digitos")]
    [Column("CLIENTE")]
    public int Cliente { get; set; }

    [Required]
    [Column("DTA_REPARO")]
    public DateTime DtaReparo { get; set; }

    [Column("DTA_TRANSMISSAO")]
    public DateTime? DtaTransmissao { get; set; }

    [Column("NUM_TRANSMISSAO")]
    public int? NumTransmissao { get; set; }

    /// <summary>
    /// These flags are single chars. An unset flag holds '\0', which [Required] does not reject,
    /// because a char value is never null.
    /// </summary>
    [Required]
    [Column("TRANSMITIR")]
    public char Transmitir { get; set; }

    [Required]
    [Column("INDICADOR")]
    public char Indicador { get; set; }

    [Required]
    [Column("IND_REPARO_REGULAR")]
    public char IndReparoRegular { get; set; }

    [Required]
    [Column("DTA_VENDA")]
    public DateTime DtaVenda { get; set; }

    [Required]
    [Column("STATUS")]
    public char Status { get; set; }
}

/// <summary>
/// Adds only a question text to the header key, so it names an SG by Empresa, Revenda and NroOs
/// alone.
/// </summary>
public class SgJaTransmitida : RennotiaSgCapaBaseModel
{
    public string PerguntaSgJaTransmitida { get; set; }
}

public class RennotiaSgCapaUpdateModel : RennotiaSgCapaModel
{
    /// <summary>
    /// Only the three key fields get Original* copies. NroSg and every other field come from
    /// registroBase. Moving Revenda 2 to 3, for example, leaves OriginalRevenda 2 and Revenda 3.
    /// </summary>
    public RennotiaSgCapaUpdateModel(RennotiaSgCapaModel registroBase, RennotiaSgCapaBaseModel registroOriginal)
    {
        OriginalEmpresa = registroOriginal.Empresa;
        Empresa = registroBase.Empresa;

        OriginalRevenda = registroOriginal.Revenda;
        Revenda = registroBase.Revenda;

        OriginalNroOs = registroOriginal.NroOs;
        NroOs = registroBase.NroOs;
        NroSg = registroBase.NroSg;
        Chassi = registroBase.Chassi;
        Quilometragem = registroBase.Quilometragem;
        Cliente = registroBase.Cliente;
        DtaReparo = registroBase.DtaReparo;
        DtaTransmissao = registroBase.DtaTransmissao;
        NumTransmissao = registroBase.NumTransmissao;
        Transmitir = registroBase.Transmitir;
        Indicador = registroBase.Indicador;
        IndReparoRegular = registroBase.IndReparoRegular;
        DtaVenda = registroBase.DtaVenda;
        Status = registroBase.Status;
    }

    public int OriginalEmpresa { get; set; }

    public int OriginalRevenda { get; set; }

    public int OriginalNroOs { get; set; }
}

public class RennotiaSgCapaEstruturaUpdateModel
{
    public RennotiaSgCapaModel NovosDadosRegistro { get; set; }
    public RennotiaSgCapaBaseModel IdentificadorRegistro { get; set; } // Não é alterado
}

public class InicializaMntSGModel
{
    public string CodigoConcessaoVega { get; set; }
}

public class ConsultaSGRequest
{
    /// <summary>
    /// Nullable here, so an absent Empresa or Revenda is null and fails [Required]. NroOs, NroSg,
    /// Chassi, Status and the dates may stay null, and Range lets null through.
    /// </summary>
    [Required]
    [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
    public int? Empresa { get; set; }

    [Required]
    [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
    public int? Revenda { get; set; }

    [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
    public int? NroOs { get; set; }

    [Range(0, 999999999999, ErrorMessage = "Campo pode ter no máximo de 12 digitos")]
    public long? NroSg { get; set; }

    [MaxLength(17)]
    public string Chassi { get; set; }

    public char? Status { get; set; }

    /// <summary>
    /// The two bounds of a transmission-date filter. Nothing here checks that Ini is not after Fim.
    /// </summary>
    public DateTime? DtaTransmissaoIni { get; set; }

    public DateTime? DtaTransmissaoFim { get; set; }
}

/// <summary>
/// Inherits every header field along with its validation attributes, and adds client name and
/// origin.
/// </summary>
public class ConsultaSGResponse : RennotiaSgCapaModel
{
    public string NomeCliente { get; set; }
    public string OrigemGarantia { get; set; }
}

public class SgContemTodosItensOs
{
    public int ItemEstoque { get; set; }

    public string ItemEstoquePub { get; set; }

    public char TemPeca { get; set; }

    public char ItemDeFabica { get; set; }
}

public class SgContemTodosServicosOs
{
    public int Servico { get; set; }

    public int MaoDeObra { get; set; }

    public char TemServico { get; set; }
}

/// <summary>
/// Totals are non-nullable decimals plus a count, so data that is not filled in reads as 0.
/// </summary>
public class TotaisSgModel
{
    public decimal ValTotReclamadoSg { get; set; }

    public decimal ValTotPecas { get; set; }

    public decimal ValTotServicos { get; set; }

    public decimal ValTotAdicional { get; set; }

    public int QtdDefeitos { get; set; }
}
