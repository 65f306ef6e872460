/*
 * Validated key of a labour code within a service model for one company; all three fields are
 * required and limited by range or length.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiServicoMaoDeObraModeloServicoModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")] 
        public int Empresa { get; set; }

        [Required]
        [MaxLength(15)]
        public string MaoDeObra { get; set; }

        [Required]
        [MaxLength(7)]
        public string ModeloServico { get; set; }
    }
}
