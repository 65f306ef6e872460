namespace MelveLin.DTO.Models.Pecas;

/// <summary>
/// Cost, expense and charge totals of one counter sale, in double.
/// </summary>
public class PecConsultaValorAtendimentoBalcaoModel
{
    /// <summary>
    /// Valor Total de Custo do Atendimento
    /// </summary> 
    public double Custo { get; set; }

    /// <summary>
    /// Valor Total de Despesa do Atendimento
    /// </summary> 
    public double Despesa { get; set; }
    /// <summary>
    /// Total value of the sale.
    /// </summary>
    public double Valor { get; set; }

    /// <summary>
    /// Custo Financeiro
    /// </summary> 
    public double CustoFinanceiro { get; set; }

    /// <summary>
    /// Valor Frete
    /// </summary> 
    public double ValorFrete { get; set; }

    /// <summary>
    /// Valor da Taxa de Administração
    /// </summary> 
    public double ValorTaxa { get; set; }

    /// <summary>
    /// Valor IPI
    /// </summary> 
    public double ValorIPI { get; set; }

    /// <summary>
    /// Valor ICMS Retido
    /// </summary> 
    public double ValorIcmsRetido { get; set; }
}
