/*
 * Holds one payment's fields as settable properties with no validation or behavior; System is
 * imported only for DateTime.
 */
using System;


namespace MelveLin.Financeiro.Modulos
{
    public class PagamentoTituloModel
    {
        public string Id { get; set; }

        public string AccountId { get; set; }

        /// <summary>
        /// Valor, ValorAcrescimo and ValorDesconto are stored separately; nothing here combines
        /// them into a total.
        /// </summary>
        public decimal Valor { get; set; }

        public int Grupo { get; set; }

        public int Transacao { get; set; }

        public DateTime DataPagamento { get; set; }

        public int Usuario { get; set; }

        public decimal ValorAcrescimo { get; set; }

        public decimal ValorDesconto { get; set; }
    }
}
