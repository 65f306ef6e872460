/*
 * Carries the result of a cross-reference lookup, the posting lines it yields, and the financial
 * keys that describe it. The constructor starts as a failure: CodigoReferencia -1, Erro true, the
 * not-found message and an empty list. A result nobody fills therefore reads as not found.
 */
using System.Xml.Serialization;

namespace MelveLin.DTO.Models.IntegracaoContabil;

public class RefContabilFinanceiroModel
{
    /// <summary>
    /// Starting with an empty list lets callers add lines or count them without a null check.
    /// </summary>
    public RefContabilFinanceiroModel()
	{
		ReferenciaContabil = new List<LancamentoContabilModel>();
		CodigoReferencia = -1;
		Erro = true;
		Mensagem = "Referência cruzada não encontrada";
    }

    public int RevendaIntegracao { get; set; }
    public int CodigoReferencia { get; set; }
    public bool Erro { get; set; }
    public string Mensagem { get; set; }

    public List<LancamentoContabilModel> ReferenciaContabil { get; set; }
}

/// <summary>
/// One posting line: Debito, Credito and Transitoria are account strings, and the two historico
/// fields are integer codes.
/// </summary>
public class LancamentoContabilModel
{
    public string Nome { get; set; }
    public string Debito { get; set; }
    public string Credito { get; set; }
    public string Transitoria { get; set; }
    public int HistoricoPadrao { get; set; }
    public int HistoricoComplementar { get; set; }
}

/// <summary>
/// Lookup keys: Empresa and Revenda are always set, while Caixa, Banco, Origem and PagarReceber may
/// be null.
/// </summary>
public class ReferenciaFinanceiroMdel
{
    public int Empresa { get; set; }
    public int Revenda { get; set; }
    public int? Caixa { get; set; }
    public int? Banco { get; set; }
    public int? Origem { get; set; }
    public string Tipo { get; set; }
    public string Operacao { get; set; }
    public string TipoCobranca { get; set; }
    public char? PagarReceber { get; set; }
}
