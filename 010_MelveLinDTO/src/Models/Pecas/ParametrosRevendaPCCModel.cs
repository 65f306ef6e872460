/*
 * Holds PCC settings at Revenda level: PIS, COFINS and CSLL percentages, with the ST variants and
 * CSLL nullable. It also has flags for retention, IPI on sale, PCC in the client's name and
 * whether ICMS ST enters the base.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas;

public  class ParametrosRevendaPCCModel
{
    [RegularExpression("[NS]", ErrorMessage = "S -> Sim  N -> Não")]
    public string ReterPisCofinsStMonoOp { get; set; }
    public double? PercentualPisSt { get; set; }
    public double PercentualPis { get; set; }
    public double? PercentualCofinsSt { get; set; }
    public double PercentualCofins { get; set; }
    public char? IpiVenda { get; set; }
    public char? PccEmNomeCliente { get; set; }
    public double? PercentualCsll { get; set; }
    /// <summary>
    /// With D the client's value is accumulated daily, with M monthly, and with N it is taken per
    /// invoice; null passes validation.
    /// </summary>
    [RegularExpression("[DNM]", ErrorMessage = "D -> Valor acumulado do cliente Diário  N -> Valor por nota  M -> Valor acumulado do cliente Mensal")]
    public char? TributaPccValorVenda { get; set; }
    [RegularExpression("[NS]", ErrorMessage = "S -> Sim  N -> Não")]
    public char? BasePccTprodIcmsSt { get; set; }
}
