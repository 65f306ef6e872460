/*
 * Holds four required single-digit values, each limited to 0 through 9, and a ten-digit contact
 * number. The contact is stored as a long because 9999999999 exceeds int.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiOrdemServicoSolicitacaoAux
    {
        /// <summary>
        /// Range(0, 9) rejects 10 and negative values with the one-digit message. Because an int
        /// defaults to 0, an omitted value validates.
        /// </summary>
        [Required]
        [Range(0, 9, ErrorMessage = ("Campo pode ter no máximo de 1 digitos"))]
        public int ServicoExterno { get; set; }        
        [Required]
        [Range(0, 9, ErrorMessage = ("Campo pode ter no máximo de 1 digitos"))]
        public int ServicoInterno { get; set; }
        [Required]
        [Range(0, 9, ErrorMessage = ("Campo pode ter no máximo de 1 digitos"))]
        public int ServicoRevisao { get; set; }
        [Required]
        [Range(0, 9, ErrorMessage = ("Campo pode ter no máximo de 1 digitos"))]
        public int ServicoGarantia { get; set; }
        [Required]
        [Range(0, 9999999999, ErrorMessage = ("Campo pode ter no máximo de 10 digitos"))]
        public long Contato { get; set; }
    }
}
