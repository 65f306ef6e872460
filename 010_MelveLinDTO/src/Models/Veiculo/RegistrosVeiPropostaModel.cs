/*
 * Base for proposal requests. Empresa and Revenda are required and range-checked, so Empresa
 * 1000000 or Revenda 100 fails validation with the given message, while 0 passes.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Diagnostics.CodeAnalysis;

namespace MelveLin.DTO.Models.Veiculo
{
    public class RegistrosVeiPropostaModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }
    }
}
