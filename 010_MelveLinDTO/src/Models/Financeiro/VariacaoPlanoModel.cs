/*
 * Validation rules for a plan-variation entry.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Financeiro
{
    public class VariacaoPlanoModel
    {
        /// <summary>
        /// Range(1, int.MaxValue) rejects 0, so an omitted value fails here even though Required
        /// alone would not catch it.
        /// </summary>
        [Required]
        [Range(1, int.MaxValue)]
        public int Empresa { get; set; }

        [Required]
        [Range(1, int.MaxValue)]
        public int Revenda { get; set; }

        [Required]
        [Range(1, int.MaxValue)]
        public int Cliente { get; set; }

        public int Departamento { get; set; }

        public int Usuario { get; set; }

        /// <summary>
        /// Required rejects null and "". The RegularExpression check must match the entire value,
        /// so "P" and "R" pass, "PR" and "p" fail, and MaxLength(1) repeats the one-character
        /// limit.
        /// </summary>
        [MaxLength(1, ErrorMessage = "Tamanho permitido do Pagar/Receber é de no máximo 1 caracter.")]
        [Required]
        [RegularExpression("[PR]", ErrorMessage = "Apenas os caracteres P ou R são permitidos.")]
        public string PagarReceber { get; set; }

        [Required]
        public int Origem { get; set; }

        [Required]
        public DateTime DataLancamento { get; set; }

        /// <summary>
        /// Not Required, so an unset due date arrives as DateTime.MinValue without a validation
        /// error.
        /// </summary>
        public DateTime DataVencimento { get; set; }

        [Required]
        public string ContaDebito { get; set; }

        [Required]
        public string ContaCredito { get; set; }

        public int? HistoricoPadrao { get; set; }

        [Required]
        public string HistoricoComplementar { get; set; }

        public string PlanoContrato { get; set; }

        /// <summary>
        /// Double, not decimal, and with no range check, so 0 and negative values pass.
        /// </summary>
        public double ValorLancamento { get; set; }

        /// <summary>
        /// Same pattern as PagarReceber, with "S" and "N" as the only accepted values.
        /// </summary>
        [MaxLength(1, ErrorMessage = "Tamanho permitido do campo Faturado é de no máximo 1 caracter.")]
        [Required]
        [RegularExpression("[SN]", ErrorMessage = "Apenas os caracteres S ou N são permitidos.")]
        public string Faturado { get; set; }
    }
}
