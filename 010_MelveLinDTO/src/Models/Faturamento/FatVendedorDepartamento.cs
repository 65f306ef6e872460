/*
 * All three fields are required and bounded: Vendedor up to 9999999, Departamento up to 999, and
 * Nome up to 50 characters, where null or blank fails.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Faturamento
{
    public class FatVendedorDepartamento
    {
        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        public int Vendedor { get; set; }

        [Required]
        [MaxLength(50)]
        public string Nome { get; set; }

        [Required]
        [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
        public int Departamento { get; set; }
    }
}
