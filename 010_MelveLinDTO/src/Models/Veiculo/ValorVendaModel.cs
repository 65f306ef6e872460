/*
 * Carries a sale's price breakdown as decimal amounts with a few validation attributes. No
 * property computes another, so SubTotal and Total are not derived from their parts, and an unset
 * amount stays 0.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo
{
    public class ValorVendaModel
    {
        /// <summary>
        /// Range rejects 0, so an unset Negociacao fails validation, and so does 100000.
        /// </summary>
        [Range(1, 99999, ErrorMessage = "O valor deve estar entre 1 e 99999.")]
        public int Negociacao { get; set; }
        public decimal Basico { get; set; }
        public decimal Opcionais { get; set; }
        public decimal Frete { get; set; }
        public decimal Seguro { get; set; }
        public decimal SubTotal { get; set; }
        public decimal Ipi { get; set; }
        public decimal Acessorios { get; set; }
        public decimal Desconto { get; set; }
        public decimal Bonus { get; set; }
        public decimal ImpostoRenda { get; set; }
        public decimal Total { get; set; }
        public decimal IcmsSt { get; set; }
        public decimal DescontoPerc { get; set; }
        public decimal IcmsDeson { get; set; }
        public decimal Pis { get; set; }
        public decimal Cofins { get; set; }
        public decimal CSLL { get; set; }
        public decimal Encargos { get; set; }
        /// <summary>
        /// Chassi accepts up to 17 characters, and null passes.
        /// </summary>
        [StringLength(17, MinimumLength = 0)]
        public string? Chassi { get; set; }
        public decimal ValFinanciado { get; set; }
        public decimal ValParcelas { get; set; }
        public decimal ValFcpSt { get; set; }
        public decimal Fator { get; set; }
        /// <summary>
        /// The pattern must match the whole text, so only 'S' or 'N' pass; a null value skips the
        /// check.
        /// </summary>
        [RegularExpression("[SN]", ErrorMessage = "S-> Sim   N-> Não")]
        public char? Alienacao { get; set; }
        /// <summary>
        /// Like Negociacao, an unset Financeira of 0 fails Range.
        /// </summary>
        [Range(1, 99999999, ErrorMessage = "O valor deve estar entre 1 e 99999999.")]
        public int Financeira { get; set; }
        [StringLength(20, MinimumLength = 0)]
        public string? Veiculo { get; set; }
        [StringLength(20, MinimumLength = 0)]
        public string? Modelo { get; set; }
        public string? Status { get; set; }
        public int? Prazo { get; set; }
    }
}
