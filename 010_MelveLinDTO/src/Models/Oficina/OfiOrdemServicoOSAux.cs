/*
 * Pairs a contact number with an order number; both have digit-limited Range rules, and the
 * contact allows ten digits and so is a long.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiOrdemServicoOSAux
    {
        [Required][Range(0d, 9999999999d, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public long Contato { get; set; }
        [Required][Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        public int NroOs { get; set; }
    }
}
