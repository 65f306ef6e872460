/*
 * Plain property bags with no behavior that carry payment and title data between layers.
 * AdiantamentoVariaveisModel gathers one payment's company and dealership codes, amount, title and
 * client keys, single-char option flags, and nested lists of CondicaoPagamentoModel and
 * AdJaUtilizadosListaModel rows. AdiantamentoTitulosJaSelecionadosModel extends AdiantamentoResult
 * with nullable payment keys. AdiantamentoFinTituloModel describes one title with its value,
 * origin and Ordem.
 */
using MelveLin.DTO.Results.Veiculo;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Veiculo
{
    public class AdiantamentoVariaveisModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public decimal ValPagamento { get; set; }
        public long Titulo { get; set; }
        public string? Duplicata { get; set; }
        public int Cliente { get; set; }
        public string? PagarReceber { get; set; }
        public long NrContato { get; set; }
        public long NrCondicao { get; set; }
        public string? ATipo { get; set; }
        public int OrigemCondicao { get; set; }
        /// <summary>
        /// Char flags hold '\0' when a caller or deserializer leaves them unset, so readers see
        /// that value rather than any letter.
        /// </summary>
        public char UsaAdiantamentoIgualPag { get; set; }
        public char UsaAdOutrasrevendas { get; set; }
        public List<CondicaoPagamentoModel>? Pagamentos { get; set; }
        /// <summary>
        /// The same used entries can travel both as this string and as AdJaUtilizadosLista, and
        /// nothing in the class keeps the two in step, so a caller that fills one must decide
        /// whether the other is needed too.
        /// </summary>
        public string? AdJaUtilizados { get; set; }
        public List<AdJaUtilizadosListaModel>? AdJaUtilizadosLista { get; set; }
        public string? ChJaUtilizados { get; set; }
        public string? CtJaUtilizados { get; set; }
    }

    public class AdJaUtilizadosListaModel
    {
        public int RevendaTitulo { get; set; }
        public int Cliente { get; set; }
        public long Titulo { get; set; }
        public string? Duplicata { get; set; }
        public decimal Valor { get; set; }
        public int EmpresaPagamento { get; set; }
        public int RevendaPagamento { get; set; }
        public long Proposta { get; set; }
        /// <summary>
        /// Negociacao and NumeroPagamento are long here but int? in
        /// AdiantamentoTitulosJaSelecionadosModel, so copying between the two needs explicit casts
        /// and null handling.
        /// </summary>
        public long Negociacao { get; set; }
        public long NumeroPagamento { get; set; }
    }

    public class AdiantamentoTitulosJaSelecionadosModel : AdiantamentoResult
    {
        public int? EmpresaPagamento { get; set; }
        public int? RevendaPagamento { get; set; }
        public long? Proposta { get; set; }
        public int? Negociacao { get; set; }
        public int? NumeroPagamento { get; set; }
    }

    public class AdiantamentoFinTituloModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Titulo { get; set; }
        public string? Duplicata { get; set; }
        public int Cliente { get; set; }
        public decimal ValTitulo { get; set; }
        public int Origem { get; set; }
        public string? DesOrigem { get; set; }
        public string? Status { get; set; }
        public int Ordem { get; set; }
    }
}
