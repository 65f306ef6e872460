/*
 * Identifies a selected OS by number, client and contact, with an optional Chassi of up to 17
 * characters.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiOrdemServicoOsSelecionadaAux
    {
        [MaxLength(17)]
        public string Chassi { get; set; }

        /// <summary>
        /// NroOs allows seven digits: 9999999 passes and 10000000 fails.
        /// </summary>
        [Required()]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        public int NroOs { get; set; }

        [Required()]
        [Range(0, 99999999, ErrorMessage = "Campo pode ter no máximo de 8 digitos")]
        public int Cliente { get; set; }

        [Required()]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public long Contato { get; set; }
    }
}
