/*
 * Carries a payment update for one invoice, keyed by Empresa, Revenda, NumeroNota, ContadorNota
 * and SerieNota, with the payments nested two levels deep in Pagto.Pagamentos. The constructors
 * create both nested objects, so a new instance can take payments through Pagto.Pagamentos.Add
 * without a null check.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Requests.Faturamento
{
    public class AtualizaPagamentoModel
    {
        public AtualizaPagamentoModel()
        {
            Pagto = new ListaChavePagamentoQRBeltaro();
        }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int NumeroNota { get; set; }
        public int ContadorNota { get; set; }
        public string SerieNota { get; set; }
        public string TipoTransacao { get; set; }
        public string PosId { get; set; }
        public ListaChavePagamentoQRBeltaro Pagto { get; set; }

    }

    public class ListaChavePagamentoQRBeltaro
    {
        public ListaChavePagamentoQRBeltaro()
        {
            Pagamentos = new List<QRBeltaroChavePagamento>();
        }
        public List<QRBeltaroChavePagamento> Pagamentos { get; set; }
    }

    public class QRBeltaroChavePagamento
    { //key pagto 
        public int Sequencia { get; set; }
        public int Condicao { get; set; }
        /// <summary>
        /// Valor is decimal, while the amounts in the QRBeltaro request bodies are double, so
        /// copying between them needs an explicit cast.
        /// </summary>
        public decimal Valor { get; set; }
        public string PaymentID { get; set; }
        public string PaymentMethod { get; set; }
    }
}
