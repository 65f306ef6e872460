/*
 * Combines an attendance identity (DadosIdentificacaoAtendimentoModel) and a payment-condition
 * model from MelveLin.DTO.Models.Pecas with the order number, customer, total value, one-char
 * order type and transaction type.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;

namespace MelveLin.DTO.Requests.Oficina
{
    public class InserirFormaContatoOSRequest
    {
        public DadosIdentificacaoAtendimentoModel Atendimento { get; set; }
        public int NroOs { get; set; }
        public int Cliente { get; set; }
        public decimal ValorTotal { get; set; }
        public PecConsultaCondicoesPagamentoAtendimentoBalcaoModel FormaPagamento { get; set; }
        public char TipoOS { get; set; }
        public string TipoTransacao { get; set; }
    }
}
