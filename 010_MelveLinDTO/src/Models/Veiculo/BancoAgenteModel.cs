/*
 * Declares DataAnnotations-checked fields for a negotiation row, plus a two-level chain of
 * selection filters built on BuscaSelRegistro. The attributes take effect only when validation is
 * run over an instance.
 */
using MelveLin.Utils.CNPComponentes;
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo
{
    public class NegociacaoPropostaGerModel
    {
        /// <summary>
        /// Range is inclusive, so 1 and 99 pass while the default 0 fails; Proposta and Negociacao
        /// below work the same way.
        /// </summary>
        [Range(1, 99, ErrorMessage = "O valor deve estar entre 1 e 99.")]
        public int Revenda { get; set; }
        [Range(1, 9999999, ErrorMessage = "O valor deve estar entre 1 e 9999999.")]
        public int Proposta { get; set; }
        [Range(1, 99999, ErrorMessage = "O valor deve estar entre 1 e 99999.")]
        public int Negociacao { get; set; }
        /// <summary>
        /// A null string passes StringLength; only lengths over 70 fail.
        /// </summary>
        [StringLength(70, MinimumLength = 0)]
        public string NomeCliente { get; set; }
        public DateTime? DtaNegociacao { get; set; }
        [StringLength(50, MinimumLength = 0)]
        public string NomeVendedor { get; set; }
        public decimal Valor { get; set; }
        /// <summary>
        /// RegularExpressionAttribute must match the whole value, so only a single A, N or R
        /// passes, and a null value passes unchecked.
        /// </summary>
        [RegularExpression("[ANR]", ErrorMessage = " A -> Aprovado N -> Não Avaliado  R -> Rejeitado")]
        public char? AG { get; set; }
        [RegularExpression("[ANR]", ErrorMessage = " A -> Aprovado N -> Não Avaliado  R -> Rejeitado")]
        public char? AF { get; set; }
        [RegularExpression("[NR]", ErrorMessage = " N -> Negociação R -> Renegociação")]
        public char? TP { get; set; }
        [RegularExpression("[NS]", ErrorMessage = " N -> Não S -> Sim")]
        public char? AC { get; set; }
        public decimal PercLucro { get; set; }
    }

    public class SelRegistroTiposRetornoFI : BuscaSelRegistro
    {
        public int Empresa { get; set; }
    }

    /// <summary>
    /// Inherits Empresa and the members of BuscaSelRegistro, and adds the Revenda, Proposta and
    /// Negociacao keys.
    /// </summary>
    public class SelRegistroBancosAgModel : SelRegistroTiposRetornoFI
    {
        public int Revenda { get; set; }
        public int Proposta { get; set; }
        public int Negociacao { get; set; }
    }
}
