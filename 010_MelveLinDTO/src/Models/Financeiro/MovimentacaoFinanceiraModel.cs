using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Financeiro
{
    /// <summary>
    /// One payable or receivable title row in the query result with its payment data.
    /// </summary>
    public class MovimentacaoFinanceiraModel : MovimentacaoFinanceiraBaseModel
    {
        public int? RevendaComp { get; set; }

        /// <summary>
        /// Eight digit limit for the customer code.
        /// </summary>
        [Range(0, 99999999, ErrorMessage = "Campo pode ter no máximo de 8 digitos")]
        public int Cliente { get; set; }

        /// <summary>
        /// Numero do titulo
        /// </summary>
        [Range(minimum: 0, maximum: 999999999999, ErrorMessage = "Campo pode ter no máximo de 12 digitos")]
        public long Titulo { get; set; }

        /// <summary>
        /// Numero da duplicata
        /// </summary>
        [MaxLength(2)]
        public string Duplicata { get; set; }

        /// <summary>
        /// Title type code, at most two characters.
        /// </summary>
        [MaxLength(2)]
        public string Tipo { get; set; }

        /// <summary>
        /// Data de emissão do título
        /// </summary>
        public DateTime DtaEmissao { get; set; }

        /// <summary>
        /// Data de vencimento do título
        /// </summary>
        public DateTime DtaVencimento { get; set; }

        /// <summary>
        /// Situação do título
        /// </summary>
        [MaxLength(2)]
        public string Status { get; set; }

        /// <summary>
        /// Pagar ou Receber
        /// </summary>
        /// <value>P=Pagar ou R=Receber</value>
        public char PagarReceber { get; set; }

        /// <summary>
        /// Indice da conta a pagar ou receber
        /// </summary>
        public int? Indice { get; set; }

        /// <summary>
        /// Tipo do indice da conta a pagar ou receber
        /// </summary>
        public char? TipoIndice { get; set; }

        /// <summary>
        /// Valor do título
        /// </summary>
        public decimal ValTitulo { get; set; }

        /// <summary>
        /// Origem da conta a pagar ou receber
        /// </summary>
        public int? Origem { get; set; }

        /// <summary>
        /// Origin description, at most thirty characters.
        /// </summary>
        [MaxLength(30)]
        public string DesOrigem { get; set; }

        /// <summary>
        /// Codigo do banco
        /// </summary>
        public int? Banco { get; set; }

        public string DesBanco { get; set; }

        /// <summary>
        /// Caixa
        /// </summary>
        public int? Caixa { get; set; }

        /// <summary>
        /// Valor do pagamento
        /// </summary>
        public decimal? ValPagamento { get; set; }

        /// <summary>
        /// Valor do acrescimo
        /// </summary>
        public decimal? ValAcrescimo { get; set; }

        /// <summary>
        /// Valor do desconto
        /// </summary>
        public decimal? ValDesconto { get; set; }

        /// <summary>
        /// Returned amount; nullable like the other payment values, so null means no value rather
        /// than zero.
        /// </summary>
        public decimal? ValDevolucao { get; set; }
        /// <summary>
        /// Data do pagamento
        /// </summary>

        public DateTime? DtaPagamento { get; set; }
        /// <summary>
        /// Banco do pagamento
        /// </summary>
        public int? BancoPagamento { get; set; }

        /// <summary>
        /// Description of the bank that received or made the payment.
        /// </summary>
        public string DesBancoPagamento { get; set; }
        /// <summary>
        /// Quantidade de dias que o pagamento foi antecipado
        /// </summary>
        public int Dias { get; set; }
        /// <summary>
        /// Situação do pagamento
        /// </summary>
        /// <value>Em dia, Antecipado ou Atrazado</value>
        public string Situacao { get; set; }

        /// <summary>
        /// ValPrevio and Juro are double while the other amounts are decimal, so totals mixing them
        /// need conversion.
        /// </summary>
        public double ValPrevio { get; set; }

        public double Juro { get; set; }

        /// <summary>
        /// Tells the screen or report to highlight this row.
        /// </summary>
        public bool PintarLinha { get; set; }
    }
}
