/*
 * Describes one revenue or expense account line for a company. Data annotations check the values
 * and map each property to its table column.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiContasReceitasDespesaFI
    {
        /// <summary>
        /// The Range check rejects the int default of 0, so an unset empresa fails validation;
        /// conta below does the same with its 1 to 999 range.
        /// </summary>
        [Range(1, 999999, ErrorMessage = "Valor permitido dentre 1 e 999999.")]
        [Required]
        [Column("EMPRESA")]
        public int empresa { get; set; }

        [Range(1, 999, ErrorMessage = "Valor permitido é dentre 1 e 999.")]
        [Required]
        [Column("CONTA")]
        public int conta { get; set; }

        [MaxLength(30, ErrorMessage = "Tamanho permitido da descrição é de no máximo 30 caracteres.")]
        [Required]
        [Column("DES_CONTA")]
        public string? desConta { get; set; }

        /// <summary>
        /// RangeAttribute treats a null value as valid, so only a supplied valContaFI is
        /// range-checked.
        /// </summary>
        [Range(1, 99999999999999999, ErrorMessage = "Valor permitido dentre 1 e 99999999999999999.")]
        [Column("VAL_CONTA_FI")]
        public decimal? valContaFI { get; set; }

        [MaxLength(1, ErrorMessage = "Tamanho permitido do Tipo Retorno é de no máximo 1 caracter.")]
        [Column("TIPO_RETORNO")]
        public string? tipoRetorno { get; set; }

        /// <summary>
        /// RegularExpressionAttribute requires the whole value to match, so only a single C, D or *
        /// passes. Because it accepts null or empty values, Required is what makes the field
        /// mandatory.
        /// </summary>
        [MaxLength(1, ErrorMessage = "Tamanho permitido do Tipo Lancamento é de no máximo 1 caracter.")]
        [Required]
        [RegularExpression(@"[CD*]", ErrorMessage = "Apenas os caracteres C, D ou * são permitidos.")]
        [Column("TIPO_LCTO")]
        public string? tipoLcto { get; set; }
    }
}
