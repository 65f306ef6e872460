/*
 * Links a colour and a model within a company to a paint type. The string lengths and the allowed
 * paint letters are checked by validation attributes.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiCorTipoPinturaModel
    {
        [Required]
        public int Empresa { get; set; }
        [Required]
        [StringLength(10, MinimumLength = 1)]
        public string Cor { get; set; }
        [Required]
        [StringLength(20, MinimumLength = 1)]
        public string Modelo { get; set; }

        /// <summary>
        /// Only a single S, M, P or E passes this check. An unset char holds '\0', which matches
        /// none of them and fails.
        /// </summary>
        [RegularExpression("[SMPE]", ErrorMessage = "S -> Sólida  M -> Metálica  P -> Perolizada  E -> Especial")]
        public char TipoPintura { get; set; }
    }
}
