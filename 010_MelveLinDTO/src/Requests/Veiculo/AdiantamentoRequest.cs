/*
 * Carries company, revenda, client and contact keys with a payment condition, a payment amount and
 * a CondicaoPagamentoModel list that is null unless set.
 */
using MelveLin.DTO.Models.Veiculo;

namespace MelveLin.DTO.Requests.Veiculo
{
    public class AdiantamentoRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Cliente { get; set; }
        public long Contato { get; set; }
        public int Condicao { get; set; }
        public decimal ValPagamento { get; set; }
        public List<CondicaoPagamentoModel> Pagamentos { get; set; }
    }
}
