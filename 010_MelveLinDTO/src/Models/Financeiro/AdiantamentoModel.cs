/*
 * Carries the input for an advance title and relies only on data-annotation attributes for its
 * checks. The key codes and the client must be at least 1, and the short text codes are limited in
 * length and character set. The nullable fields are optional.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Financeiro
{
    public class AdiantamentoModel
    {
        /// <summary>
        /// Required cannot fail on a non-nullable int, so the Range does the work: an unset value
        /// of 0 is rejected and 1 passes. The same holds for Revenda, Titulo and Cliente.
        /// </summary>
        [Required]
        [Range(1, Int32.MaxValue)]
        public int Empresa { get; set; }

        [Required]
        [Range(1, Int32.MaxValue)]
        public int Revenda { get; set; }

        [Required]
        [Range(1, Int32.MaxValue)]
        public int Titulo { get; set; }

        [MaxLength(2, ErrorMessage = "Tamanho permitido da descrição é de no máximo 2 caracteres.")]
        [Required]
        public string Duplicata { get; set; }

        [Required]
        [Range(1, Int32.MaxValue)]
        public int Cliente { get; set; }

        /// <summary>
        /// The pattern must match the whole string, so together with MaxLength(1) only a single
        /// letter from the set passes; "CS" or "x" fail. Required also rejects an empty or
        /// whitespace-only value, and PagarReceber below follows the same scheme with P or R.
        /// </summary>
        [MaxLength(1, ErrorMessage = "Tamanho permitido do Tipo Lancamento é de no máximo 1 caracter.")]
        [Required]
        [RegularExpression("[CSDJKPV]", ErrorMessage = "Apenas os caracteres C, S, D, J, K, P ou V são permitidos.")]
        public string TipoCobranca { get; set; }

        public int? Caixa { get; set; }

        public int? Banco { get; set; }

        public int? Transacao { get; set; }
        public int? Grupo { get; set; }

        public int? Origem { get; set; }

        public int Departamento { get; set; }

        [Required]
        public int Usuario { get; set; }

        public int? Localizacao { get; set; }

        public DateTime DataEmissao { get; set; }

        public DateTime DataVencimento { get; set; }

        public DateTime? DataContabil { get; set; }

        [MaxLength(1, ErrorMessage = "Tamanho permitido do cmapo PagarReceber é de no máximo 1 caracter.")]
        [Required]
        [RegularExpression("[PR]", ErrorMessage = "Apenas os caracteres P ou R são permitidos.")]
        public string PagarReceber { get; set; }

        [Required]
        public string Historico { get; set; }

        [Required]
        public double ValorTitulo { get; set; }

        public double? TaxaCobranca { get; set; }

        public double? ValorISSRetido { get; set; }

        public string PlanoProposta { get; set; }

        public string NossoNumero { get; set; }

        public int? RevendaRefCruzada { get; set; }

        public long? RefCruzada { get; set; }
    }
}
