/*
 * Carries a completed advance payment. It adds to the inherited Empresa and Revenda the paid
 * PagamentoQRBeltaroItem, the client, user, department and bank, the amount, installment count and
 * payment date, and card details such as NSU, authorization number and brand.
 */
namespace MelveLin.DTO.Models.Financeiro.Connect
{
    using global::MelveLin.DTO.Models.Faturamento;

    public class AdiantamentoConnectEfetuadoModel : AdiantamentoConnectBase
    {
        public PagamentoQRBeltaroItem Item { get; set; }
        public int CondicaoPagamentoAdiantamento { get; set; }
        public int CondicaoPagamentoCartao { get; set; }
        public int Cliente { get; set; }
        public int Usuario { get; set; }
        /// <summary>
        /// Valor is a double here while AdiantamentoConnectModel uses decimal, so moving an amount
        /// between them needs a conversion.
        /// </summary>
        public double Valor { get; set; }
        public int Parcelas { get; set; }
        public DateTime DataPagamento { get; set; }
        public int ? OrigemAdiantamento { get; set; }
        public int? OrigemCartao { get; set; }
        public int Departamento { get; set; }
        public string NSU { get; set; }
        public string NumeroAutorizacaoCartao { get; set; }
        public string TipoPagamento { get; set; }
        public string Bandeira { get; set; }
        public string Identificador { get; set; }
        public int Banco { get; set; }
    }
}
