/*
 * Carries the recalculation options, the discount and surcharge amounts and the Zerar flag,
 * together with the ObterGridModel to recalculate.
 */
using MelveLin.DTO.Models.Financeiro.ImportacaoPagamento;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Financeiro.ImportacaoPagamento
{
    public class RecalculaRequest
    {
        [Required]
        public int Layout { get; set; }
        /// <summary>
        /// Unlike InicialImportacaoBase, these options are plain bools and decimals, so omitted
        /// ones are false or 0.
        /// </summary>
        public bool ConsApenasDescInf { get; set; }
        public bool ConsiderarAntecipacao { get; set; }
        public bool DifPagamentoDesconto { get; set; }
        public decimal ValorDifPagamentoDesconto { get; set; }
        public bool SomenteCredito { get; set; }
        public decimal ValDesconto { get; set; }
        public decimal ValAcrescimo { get; set; }
        public bool Zerar { get; set; }
        public ObterGridModel ObterGridModel { get; set; }
    }
}
