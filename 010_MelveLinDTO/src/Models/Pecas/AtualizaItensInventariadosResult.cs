/*
 * Result row for an inventoried item: public code, description, ABC and XYZ class letters,
 * adjustment quantity and average cost.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas
{
    public class AtualizaItensInventariadosResult
    {
        [Required]
        [MaxLength(20)]
        public string ItemEstoquePub { get; set; }

        [Required]
        [MaxLength(90)]
        public string DesItemEstoque { get; set; }

        /// <summary>
        /// A char holds exactly one character, and an unset value is '\0', not a space.
        /// </summary>
        public char ClassABC { get; set; }
        public char ClassXYZ { get; set; }

        [Required]
        public double QtdeAjuste { get; set; }

        [Required]
        public double CustoMedio { get; set; }
    }
}
