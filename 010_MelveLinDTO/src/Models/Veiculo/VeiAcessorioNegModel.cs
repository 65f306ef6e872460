/*
 * An accessory value in a negotiation, with Somar as a single S or N.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiAcessorioNegModel
    {
        public decimal ValAcessorio { get; set; }

        /// <summary>
        /// Somar is non-nullable, so an unset value is the character '\0'. That is not an empty
        /// string, so it fails the [SN] pattern.
        /// </summary>
        [RegularExpression("[SN]", ErrorMessage = "N -> Não  S -> Sim")]
        public char Somar { get; set; }
    }
}
