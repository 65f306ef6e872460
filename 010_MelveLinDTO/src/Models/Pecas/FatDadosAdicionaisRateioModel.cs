/*
 * Holds extra invoice charges for one contact: optional freight, insurance, financial charges and
 * packaging amounts, who pays the freight, the transporter and a MotivoDesoneracaoEnum reason.
 */
using MelveLin.Utils.Enums;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas;

public class FatDadosAdicionaisRateioModel
{
    public int Empresa { get; set; }
    public int Revenda { get; set; }
    public long Contato { get; set; }
    public string? Origem { get; set; }
    public Nullable<decimal> ValorFrete { get; set; }
    public Nullable<decimal> ValorSeguro { get; set; }
    public Nullable<decimal> ValorEncFinanceiros { get; set; }
    public Nullable<decimal> ValorEmbalagem { get; set; }
    public Nullable<char> FretePorConta { get; set; }
    /// <summary>
    /// A null Transportador passes Range; a value that is set must lie between 0 and 99999999.
    /// </summary>
    [Range(0, 99999999)]
    public Nullable<int> Transportador { get; set; }
    public MotivoDesoneracaoEnum MotivoDesoneracao { get; set; }
}
