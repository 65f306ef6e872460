/*
 * Describes one payment on a title keyed through FinTituloChaveModel. It holds the payment and
 * accounting dates, ValPagamento with its component amounts (ValAcrescimo, ValDesconto, ValMulta
 * and others), and optional links such as Caixa, Banco and Transacao. It also carries the same
 * Pgto-suffixed reference fields as FinTituloPagamentoHistoricoModel.
 */
using System;

namespace MelveLin.DTO.Models.Financeiro
{
    public class FinTituloPagamentoModel : FinTituloChaveModel
    {

        public int NroPagamento { get; set; }

        public string TipoCobranca { get; set; }

        public int? Departamento { get; set; }

        public int? Caixa { get; set; }

        public int? Banco { get; set; }

        public DateTime DataPagamento { get; set; }

        public DateTime DataContabil { get; set; }

        /// <summary>
        /// The Val amounts are non-nullable decimals, so any amount a caller does not supply is 0
        /// rather than null.
        /// </summary>
        public decimal ValPagamento { get; set; }

        public decimal ValAcrescimo { get; set; }

        public decimal ValDesconto { get; set; }

        public decimal ValMulta { get; set; }

        public decimal ValHoldBack { get; set; }

        public decimal ValContribuicao { get; set; }

        public decimal ValBonus { get; set; }

        public decimal ValFloorPlan { get; set; }

        public int RevendaPagamento { get; set; }

        public int? Operacao { get; set; }

        public int? Usuario { get; set; }

        public int? Grupo { get; set; }

        public int? Transacao { get; set; }

        public long? RefCruzada { get; set; }

        public int? RevendaIntegracao { get; set; }

        public int? NroPagamentoPgto { get; set; }

        public int? EmpresaPgto { get; set; }

        public int? RevendaPgto { get; set; }

        public long? TituloPgto { get; set; }

        public string DuplicataPgto { get; set; }

        public int? ClientePgto { get; set; }

        public string TipoPgto { get; set; }

        /// <summary>
        /// Every new instance starts with "BN", so TipoTransacao is only null or another value if a
        /// caller sets it.
        /// </summary>
        public string TipoTransacao { get; set; } = "BN";

        public string Status { get; set; }

        public int? Origem { get; set; }

        public int? NovaOperacao { get; set; }
        public int? Nota { get; set; }
    }
}
