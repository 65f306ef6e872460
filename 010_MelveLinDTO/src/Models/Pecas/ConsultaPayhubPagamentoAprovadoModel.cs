/*
 * Extends ConsultaPayhubModel with the details of an approved payment: installments, total, Nsu
 * and authorization code, order and request ids, history, department and invoice client.
 */
namespace MelveLin.DTO.Models.Pecas;

public class ConsultaPayhubPagamentoAprovadoModel : ConsultaPayhubModel
{
    public int NumeroDeParcelas { get; set; }
    public decimal ValorTotal { get; set; }
    public string? Nsu { get; set; }
    public string? CodigoAutorizacao { get; set; }
    public string OrdemMercante { get; set; } = null!;
    public string IdRequisicao { get; set; } = null!;
    public string? Historico { get; set; }
    public int CodigoDepartamento { get; set; }
    public int ClienteEmissaoNF { get; set; }
    /// <summary>
    /// The five iPv codes are nullable, so null means no reference was set.
    /// </summary>
    public int? iPvBancoPayhub { get; set; }
    public int? iPvOrigemPayhub { get; set; }
    public int? iPvOrigemCartaoPayhub { get; set; }
    public int? iPvOrigemAdiantamentoPayhub { get; set; }
    public int? iPvCondicaoPayHub { get; set; }
}
