/*
 * Payment row returned by proposal queries. It adds condition text of up to 30 characters, a
 * payment type and a status that starts as null.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo;

public class RetornaCondicaoPagamentoConsultaPropostaModel : VeiPagamentoModel
{
    [MaxLength(30)]
    public string DesCondicao { get; set; }
    public char? TipoPagto { get; set; }
    public char? Status { get; set; } = null;
}
