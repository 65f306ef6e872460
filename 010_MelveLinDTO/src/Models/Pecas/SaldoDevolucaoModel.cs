/*
 * Holds the return balance of one item. It identifies the stock item by Empresa, Revenda, code,
 * public code and description. It then carries the quantities, a four-decimal unit value, totals,
 * discount, and the IPI, ICMS, retained ICMS and FCP ST figures. These include the exempt and
 * other splits, their FSEE variants, the taxation code and CodFiscalOperacao.
 * DadosExclusaoPecaModel separately names one item to delete.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas;

public class SaldoDevolucaoModel
{
    public int Empresa { get; set; }
    public int Revenda { get; set; }
    public decimal Quantidade { get; set; }
    /// <summary>
    /// Required rejects null, empty or whitespace-only strings for ItemEstoquePub and
    /// DescricaoItemEstoque; on the int ItemEstoque it never fails, so 0 passes.
    /// </summary>
    [Required]
    public string ItemEstoquePub { get; set; }
    [Required]
    public int ItemEstoque { get; set; }
    [Required]
    public string DescricaoItemEstoque { get; set; }
    public Nullable<decimal> ValorFrete { get; set; }
    /// <summary>
    /// This flag is held as a string here, while AuxiliarFatCodFiscalOperacaoModel keeps
    /// SomaIcmsRetidoNota as a nullable char.
    /// </summary>
    public string SomaIcmsRetidoTotalNota { get; set; }
    public int Ordem { get; set; }
    /// <summary>
    /// The unit value may be null, but ValorTotalRealItem and ValorTotalItem are non-nullable
    /// decimals and default to 0 when not set.
    /// </summary>
    public decimal? ValUnitarioItem4Casas { get; set; }
    public decimal ValorTotalRealItem { get; set; }
    public Nullable<decimal> ValorDesconto { get; set; }
    public Nullable<decimal> ValorBaseIpi { get; set; }
    public Nullable<decimal> ValorIpi { get; set; }
    public Nullable<decimal> ValorIcmsRetido { get; set; }
    public Nullable<decimal> ValorIcms { get; set; }
    public Nullable<decimal> BaseIcms { get; set; }
    public Nullable<decimal> ValorIsento { get; set; }
    public Nullable<decimal> ValorOutros { get; set; }
    public Nullable<decimal> BaseIcmsFsee { get; set; }
    public Nullable<decimal> ValIcmsFreteSeguro { get; set; }
    public Nullable<decimal> ValIsentoFsee { get; set; }
    /// <summary>
    /// Rates and the margin are nullable doubles and amounts are decimals; AliquotaFcpSt is the
    /// only rate held as a non-nullable decimal.
    /// </summary>
    public Nullable<double> PctMargemLucroItem { get; set; }
    public int CodigoTributacao { get; set; }
    public Nullable<double> AliquotaIcmsRetido { get; set; }
    public int CodFiscalOperacao { get; set; }
    public Nullable<decimal> ValorOutrosFsee { get; set; }
    public Nullable<decimal> BaseIcmsRetARecolher { get; set; }
    public Nullable<decimal> ValorIcmsRetARecolher { get; set; }
    public Nullable<decimal> BaseIcmsAuxOutros { get; set; }
    public Nullable<decimal> ValorIcmsAuxOutros { get; set; }
    public Nullable<double> AliqIcmsAuxOutros { get; set; }
    public decimal AliquotaFcpSt { get; set; }
    public Nullable<double> AliquotaIcms { get; set; }
    public decimal QuantidadeDevolucao { get; set; }
    public decimal ValorTotalItem { get; set; }
    public decimal ValorBaseIcmRetido { get; set; }
    public decimal FatOperacaoOriginal { get; set; }
    public decimal FatOperacaoOriginalPt { get; set; }
    public decimal NfAjusteEstorno { get; set; }
    public Nullable<decimal> ValorFCPST { get; set; }
    public Nullable<decimal> ValorBCFCPST { get; set; }
}

/// <summary>
/// Names one item to delete from a service: the base identification fields plus the stock item and
/// an optional ContadorItem.
/// </summary>
public class DadosExclusaoPecaModel : Geral.DadosIdentificacaoAtendimentoModel
{
    public Nullable<int> ContadorItem { get; set; }
    public int ItemEstoque { get; set; }
}
