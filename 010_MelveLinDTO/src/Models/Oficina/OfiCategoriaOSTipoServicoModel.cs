/*
 * A pairing of an OS category code with its required description, used where only those two values
 * are needed.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiCategoriaOSTipoServicoModel
    {
        [Required]
        public int CategoriaOS { get; set; }
        [Required]
        public string DesCategoria { get; set; }
    }
}
