/*
 * Groups the four nullable codes iPvBancoPayhub, iPvOrigemCartaoPayhub,
 * iPvOrigemAdiantamentoPayhub and iPvCondicaoPayHub, which EnviaPagamentoPayhubModel carries as
 * ReferenciasPagamento.
 */
namespace MelveLin.DTO.Models.Pecas;

public class DadosConfiguracaoPayhub
{

    public int? iPvBancoPayhub { get; set; }
    public int? iPvOrigemCartaoPayhub { get; set; }
    public int? iPvOrigemAdiantamentoPayhub { get; set; }
    public int? iPvCondicaoPayHub { get; set; }

}
