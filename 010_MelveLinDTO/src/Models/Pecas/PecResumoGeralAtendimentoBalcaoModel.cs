using MelveLin.DTO.Models.Geral;

namespace MelveLin.DTO.Models.Pecas;

/// <summary>
/// Summary totals of a counter sale. Sale values use double and tax values use decimal, so
/// combining them needs an explicit conversion.
/// </summary>
public class PecResumoGeralAtendimentoBalcaoModel
{
    /// <summary>
    /// Rentabilidade Percentual
    /// </summary> 
    public double RentabilidadePercentual { get; set; }

    /// <summary>
    /// Valor do Atendimento
    /// </summary> 
    public double Valor { get; set; }

    /// <summary>
    /// Campo que soma o campo desconto e acréscimo da venda. 
    /// </summary> 
    public double ValorTotal { get; set; }

    /// <summary>
    /// Desconto total dos itens do atendimento.
    /// </summary>
    public double DescontoTotalDoAtendimento { get; set; }

    /// <summary>
    /// Utilizado pela tag "PercentualDescontoBruto".
    /// </summary>
    public double PercentualDescontoBruto { get; set; }

    /// <summary>
    /// Valor IPI.
    /// </summary> 
    public decimal ValorIpi { get; set; }

    /// <summary>
    /// Valor ICMS Retido por Substituição Tributária.
    /// </summary> 
    public decimal ValorIcmsRetido { get; set; }

    /// <summary>
    /// Valor do IRRF.
    /// </summary> 
    public decimal ValorDescontoIrrf { get; set; }

    /// <summary>
    /// Valor com Desconto ICMS Desonerado Somado.
    /// </summary> 
    public decimal ValorIcmsComoDesconto { get; set; }

    /// <summary>
    /// Retorna o valor de desconto de icms, icms sempre não e uma questão legal.
    /// </summary> 
    public decimal ValorImpostosComoDesconto { get; set; }

    /// <summary>
    /// Hint dos Descontos Inclusos.
    /// </summary> 
    public string? HintDescontosInclusos { get; set; }

    /// <summary>
    /// Nome da Label da dos descontos inclusos.
    /// </summary> 
    public string? NomeLabelDescontosInclusos { get; set; }

    /// <summary>
    /// Valor Retido Pis Cofins.
    /// </summary> 
    public decimal ValorRetidoPisCofins { get; set; }

    /// <summary>
    /// Custo Financeiro
    /// </summary> 
    public double CustoFinanceiro { get; set; }

    /// <summary>
    /// Valor FCP ST.
    /// </summary> 
    public decimal ValorFcpSt { get; set; }

    /// <summary>
    /// Se a revenda usa a NF-e essa tag mostra o título da Danfe Cancelada.
    /// </summary> 
    public bool? ContatoRefereNotaCancelada { get; set; }

    /// <summary>
    /// Informa se o total deve ser descontado o icms desonerado.
    /// </summary>
    public bool DescontarIcmsDesonerado { get; set; }

    /// <summary>
    /// Aplica cor azul e exibe a label de informação sobre a rotina de zerar o Icms desonerado (Zerar Icms Desonerado).
    /// </summary>
    public bool HabilitaDescIcmsDesonerado { get; set; }

    /// <summary>
    /// Informações do Departamento que o atendimento esta cadastrado.
    /// </summary> 
    public GerDepartamentoModel InformacoesDepartamento { get; set; }

    /// <summary>
    /// Tipo da venda do atendimento: B = BALCAO, I = INTERNA.
    /// </summary> 
    public char? TipoVenda { get; set; }
}
