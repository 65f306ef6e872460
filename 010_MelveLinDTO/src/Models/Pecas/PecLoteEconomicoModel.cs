/*
 * Economic-lot records identified by company and lot code. PecLoteEconomicoModel inherits those
 * two members from the base class and adds a description, five numbered discount and quantity
 * pairs, five numbered validity windows and some multimarcas and maximum-discount fields. Each
 * property is mapped to its column by name.
 */
#nullable disable
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas;

/// <summary>
/// Both members are required. Empresa accepts 0 to 999999.
/// </summary>
public class PecLoteEconomicoBaseModel
{
    [Required, Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos"), Column("EMPRESA")]
    public int Empresa { get; set; }

    /// <summary>
    /// MaxLength(7) fails codes of eight or more characters. There is no minimum length, and
    /// Required rejects null, empty or whitespace-only codes.
    /// </summary>
    [Required, MaxLength(7), Column("COD_LOTE")]
    public string CodLote { get; set; }
}

public class PecLoteEconomicoModel : PecLoteEconomicoBaseModel
{
    [Required, MaxLength(50), Column("DES_LOTE")]
    public string DesLote { get; set; }

    /// <summary>
    /// Each numbered Desconto pairs with the Quantidade and DtaValidadeIni/Fim of the same suffix.
    /// All of them are nullable, so unused slots stay null, and nothing here checks quantities or
    /// discounts for order across slots.
    /// </summary>
    [Column("DESCONTO_1")]
    public double? Desconto1 { get; set; }

    [Column("QUANTIDADE_1")]
    public int? Quantidade1 { get; set; }

    [Column("DESCONTO_2")]
    public double? Desconto2 { get; set; }

    [Column("QUANTIDADE_2")]
    public int? Quantidade2 { get; set; }

    [Column("DESCONTO_3")]
    public double? Desconto3 { get; set; }

    [Column("QUANTIDADE_3")]
    public int? Quantidade3 { get; set; }

    [Column("DESCONTO_4")]
    public double? Desconto4 { get; set; }

    [Column("QUANTIDADE_4")]
    public int? Quantidade4 { get; set; }

    [Column("DESCONTO_5")]
    public double? Desconto5 { get; set; }

    [Column("QUANTIDADE_5")]
    public int? Quantidade5 { get; set; }

    /// <summary>
    /// A nullable char with no pattern here, unlike multimarcasGm in PecLotesEconomicoModel, which
    /// allows only S or N.
    /// </summary>
    [Column("MULTIMARCAS_GM")]
    public char? MultimarcasGm { get; set; }

    [Column("QUANTIDADE_MULTIMARCAS")]
    public int? QuantidadeMultimarcas { get; set; }

    [Column("COLUNA_ITEM")]
    public int? ColunaItem { get; set; }

    /// <summary>
    /// DescontoMaximo is decimal while the numbered discounts are double.
    /// </summary>
    [Column("DESCONTO_MAXIMO")]
    public decimal? DescontoMaximo { get; set; }

    /// <summary>
    /// No attribute requires an end date to fall after its start date, so a window whose Fim comes
    /// before its Ini still validates.
    /// </summary>
    [Column("DTA_VALIDADE_INI_1")]
    public DateTime? DtaValidadeIni1 { get; set; }

    [Column("DTA_VALIDADE_FIM_1")]
    public DateTime? DtaValidadeFim1 { get; set; }

    [Column("DTA_VALIDADE_INI_2")]
    public DateTime? DtaValidadeIni2 { get; set; }

    [Column("DTA_VALIDADE_FIM_2")]
    public DateTime? DtaValidadeFim2 { get; set; }

    [Column("DTA_VALIDADE_INI_3")]
    public DateTime? DtaValidadeIni3 { get; set; }

    [Column("DTA_VALIDADE_FIM_3")]
    public DateTime? DtaValidadeFim3 { get; set; }

    [Column("DTA_VALIDADE_INI_4")]
    public DateTime? DtaValidadeIni4 { get; set; }

    [Column("DTA_VALIDADE_FIM_4")]
    public DateTime? DtaValidadeFim4 { get; set; }

    [Column("DTA_VALIDADE_INI_5")]
    public DateTime? DtaValidadeIni5 { get; set; }

    [Column("DTA_VALIDADE_FIM_5")]
    public DateTime? DtaValidadeFim5 { get; set; }
}
