/*
 * Economic-lot data in camelCase members with no Column mappings. Company, lot code and
 * description are required, followed by five nullable discount and quantity pairs, the multimarcas
 * fields and five nullable validity windows.
 */
#nullable disable
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas;

public class PecLotesEconomicoModel
{
    [Required]
    public int empresa { get; set; }

    /// <summary>
    /// Required rejects null, empty or whitespace-only codes, but unlike CodLote in
    /// PecLoteEconomicoBaseModel there is no seven-character limit.
    /// </summary>
    [Required]
    public string codLote { get; set; }

    [Required]
    public string desLote { get; set; }

    public double? desconto1 { get; set; }

    public int? quantidade1 { get; set; }

    public double? desconto2 { get; set; }

    public int? quantidade2 { get; set; }

    public double? desconto3 { get; set; }

    public int? quantidade3 { get; set; }

    public double? desconto4 { get; set; }

    public int? quantidade4 { get; set; }

    public double? desconto5 { get; set; }

    public int? quantidade5 { get; set; }

    /// <summary>
    /// Null passes because the pattern check skips null values. Any set value must be exactly S or
    /// N, so a lower-case s fails.
    /// </summary>
    [RegularExpression("[SN]", ErrorMessage = "Apenas S ou N.")]
    public char? multimarcasGm { get; set; }

    public int? quantidadeMultimarcas { get; set; }

    public int? colunaItem { get; set; }

    /// <summary>
    /// A double here, where PecLoteEconomicoModel.DescontoMaximo is decimal, so copying between the
    /// two needs an explicit conversion.
    /// </summary>
    public double? descontoMaximo { get; set; }

    public DateTime? dataValidadeIni_1 { get; set; }

    public DateTime? dataValidadeFim_1 { get; set; }

    public DateTime? dataValidadeIni_2 { get; set; }

    public DateTime? dataValidadeFim_2 { get; set; }

    public DateTime? dataValidadeIni_3 { get; set; }

    public DateTime? dataValidadeFim_3 { get; set; }

    public DateTime? dataValidadeIni_4 { get; set; }

    public DateTime? dataValidadeFim_4 { get; set; }

    public DateTime? dataValidadeIni_5 { get; set; }

    public DateTime? dataValidadeFim_5 { get; set; }
}
