/*
 * Validated request of four required keys; Contato is a long, unlike the int keys beside it.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class ConsultarHistoricoCQModel
    {
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        [Required]
        public int NroOs { get; set; }
        [Required]
        public long Contato { get; set; }
    }
}
