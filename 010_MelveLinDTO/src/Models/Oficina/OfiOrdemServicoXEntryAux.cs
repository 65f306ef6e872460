/*
 * Holds a contact and order number with the same ranges as OfiOrdemServicoOSAux, plus an optional
 * single-character status flag.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiOrdemServicoXEntryAux
    {
        [Required][Range(0d, 9999999999d, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public long Contato { get; set; }
        [Required][Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        public int NroOs { get; set; }
        public char? SituacaoXentry { get; set; }
    }
}
