/*
 * Adds an initiative code and a required contact form to the client and contact fields inherited
 * from VendaExternaPecasModel.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.VEP
{
    public class FormaContatoRequest : VendaExternaPecasModel
    {
        /// <summary>
        /// The pattern must match the whole value, so only 'A' or 'P' passes; a null Iniciativa
        /// skips validation.
        /// </summary>
        [RegularExpression("[AP]", ErrorMessage = "A --> Ativo  P --> Receptivo")]
        public char? Iniciativa { get; set; }
        [Required]
        public int FormaContato { get; set; }
    }
}
