/*
 * Account settings tied to an Empresa and Revenda pair. Only Empresa, Revenda and AccountId carry
 * Required, and every other property is nullable, so an unset value is null rather than 0.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Financeiro
{
    public class FinContaStoneModel
    {
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        [Required]
        public string AccountId { get; set; }
        public int? Banco { get; set; }
        public char? Consentimento { get; set; }
        public int? TransacaoPadrao { get; set; }
        public int? GrupoPadrao { get; set; }
        public int? GrupoPadraoBoleto { get; set; }
        public int? TransacaoPadraoBoleto { get; set; }
        public int? OrigemAdiantamento { get; set; }
        public int? GrupoPadraoAdiantamento { get; set; }
        public int? TransacaoPadraoAdiantamento { get; set; }
        /// <summary>
        /// These three options are nullable strings rather than chars or booleans, so their
        /// accepted values are not constrained here.
        /// </summary>
        public string? CadastrarContaDDA { get; set; }
        public string? SituacaoDDA { get; set; }
        public string? IntegrarCodBarrasAutomatico { get; set; }
    }    
}
