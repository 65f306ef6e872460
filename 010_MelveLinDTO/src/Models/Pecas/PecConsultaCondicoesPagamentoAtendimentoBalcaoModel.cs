using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas;

/// <summary>
/// One payment condition of a counter sale. Contador tells apart repeated entries of the same
/// Condicao.
/// </summary>
public class PecConsultaCondicoesPagamentoAtendimentoBalcaoModel
{
    /// <summary>
    /// Empresa.
    /// </summary> 
    public int Empresa { get; set; }

    /// <summary>
    /// REvenda
    /// </summary> 
    public int Revenda { get; set; }

    /// <summary>
    /// Código do Atendimento (Contato).
    /// </summary> 
    public long Contato { get; set; }

    /// <summary>
    /// Condição de Pagamento, forma de pagamento utilizada.
    /// </summary> 
    public int Condicao { get; set; }

    /// <summary>
    /// Contador da condição.
    /// </summary> 
    public int Contador { get; set; }

    /// <summary>
    /// Número de dias.
    /// </summary> 
    public int NumeroDeDias { get; set; }

    /// <summary>
    /// Valor a ser pago com a condição.
    /// </summary>
    public double Valor { get; set; }

    /// <summary>
    /// Descrição da condição de pagamento.
    /// </summary> 
    [MaxLength(30)]
    public string DescricaoPagamento { get; set; }

    /// <summary>
    /// Tipo do pagamento.
    /// </summary> 
    public char TipoPagamento { get; set; }

    /// <summary>
    /// Indentifica se a condição de pagamento bloqueia o crédito do cliente ou não.
    /// </summary> 
    public char BloqueiaCredito { get; set; }

    /// <summary>
    /// Número do título.
    /// </summary> 
    public long? Titulo { get; set; }

    /// <summary>
    /// Número da duplicata
    /// </summary> 
    public string Duplicata { get; set; }

    /// <summary>
    /// Ordem do registro.
    /// </summary> 
    public int? Ordem { get; set; }

    /// <summary>
    /// Revenda do Título.
    /// </summary> 
    public int? RevendaTitulo { get; set; }
    /// <summary>
    /// Informações de dependentes.
    /// </summary> 
    public string VerificaCreditoDeps { get; set; }
}
