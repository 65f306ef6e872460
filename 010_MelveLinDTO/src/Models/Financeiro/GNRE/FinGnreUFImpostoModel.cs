/*
 * Maps an Empresa, Revenda, tax type and UF to a GNRE CodReceita, with an optional CodDetalhamento
 * and three optional product codes. Each field is bounded by DataAnnotations checks.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Financeiro.GNRE
{
    public class FinGnreUFImpostoModel
    {
        [Required]
        [Range(1, 999999, ErrorMessage = "O campo {0} aceita apenas valores entre 1 e 999999.")]
        public int Empresa { get; set; }

        [Required] 
        [Range(1, 99, ErrorMessage = "O campo {0} aceita apenas valores entre 1 e 99.")]
        public int Revenda { get; set; }

        [Required]
        [RegularExpression("[FID]", ErrorMessage = "O campo {0} aceita apenas os valores 'F' - FCP, 'I' - ICMS ST ou 'D' - Difal.")]
        public char TipoImposto { get; set; }

        [Required]
        [MaxLength(2, ErrorMessage = "O campo {0} aceita no máximo 2 caracteres.")]
        public string UF { get; set; }

        [Required]
        [Range(1, 999999, ErrorMessage = "O campo {0} aceita apenas valores entre 1 e 999999.")]
        public int CodReceita { get; set; }

        /// <summary>
        /// Null skips the check; a value that is present may lie anywhere from 0 to 999999.
        /// </summary>
        [Range(0, 999999, ErrorMessage = "O campo {0} aceita apenas valores entre 1 e 999999.")]
        public int? CodDetalhamento { get; set; }

        /// <summary>
        /// The three product codes share the 0–9999 bound, and each may be null.
        /// </summary>
        [Range(0, 9999, ErrorMessage = "O campo {0} aceita apenas valores entre 1 e 9999.")]
        public int? CodProdGnrePeca { get; set; }

        [Range(0, 9999, ErrorMessage = "O campo {0} aceita apenas valores entre 1 e 9999.")]
        public int? CodProdGnreVeicNovo { get; set; }

        [Range(0, 9999, ErrorMessage = "O campo {0} aceita apenas valores entre 1 e 9999.")]
        public int? CodProdGnreVeicUsado { get; set; }
    }
}
