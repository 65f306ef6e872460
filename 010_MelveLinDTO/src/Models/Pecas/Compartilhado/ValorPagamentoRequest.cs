/*
 * ValorPagamentoRequest extends the payment data with the chosen condition, date or day count,
 * percentage, value and text fields. OfiFormaPagamentoAuxiliarPost adds title, ordering and fee
 * fields on top.
 */
using MelveLin.Utils.Model;
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas.Compartilhado
{
    public class ValorPagamentoRequest : DadosPagamentoModel
    {
        /// <summary>
        /// Here Required does act, rejecting a null condition.
        /// </summary>
        [Required]
        [MergeObject]
        public OfiFormaPagamentoModel CondicaoSelecionada { get; set; }

        public DateTime? DataPagamento { get; set; }
        public int? NumeroDeDias { get; set; }

        /// <summary>
        /// Required cannot fail on double or decimal, so an unset Percentual or Valor arrives as
        /// zero.
        /// </summary>
        [Required]
        public double Percentual { get; set; }

        [Required]
        public decimal Valor { get; set; }
        public string NumeroPAC { get; set; }
        public string RetornoDeps { get; set; }

    }

    public class OfiFormaPagamentoAuxiliarPost : ValorPagamentoRequest
    {
        public int? Contador { get; set; }
        public char Origem { get; set; }
        public int? Ordem { get; set; }
        public int Condicao { get; set; }
        public int? RevendaTitulo { get; set; }
        public int? ClienteTitulo { get; set; }
        public long? Titulo { get; set; }
        public string Duplicata { get; set; }
        public decimal? ValTaxaAdicional { get; set; }
        
    }
}
