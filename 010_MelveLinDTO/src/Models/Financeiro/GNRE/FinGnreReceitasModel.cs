/*
 * Pairs a UF with a receita code and its description; all three are required and bounded by length
 * or range.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Financeiro.GNRE
{
    public class FinGnreReceitasModel
    {
        [Required]
        [MaxLength(2, ErrorMessage = "O campo {0} aceita no máximo 2 caracteres.")]
        public string UF { get; set; }
        
        /// <summary>
        /// The blank line does not detach these attributes, so both still apply to CodReceita.
        /// </summary>
        [Required]
        [Range(1, 999999, ErrorMessage = "O campo {0} aceita apenas valores entre 1 e 999999.")]

        public int CodReceita { get; set; }

        [Required]
        [MaxLength(255, ErrorMessage = "O campo {0} aceita no máximo 255 caracteres.")]
        public string DesReceita { get; set; }
    }
}
