/*
 * Family group record: an Empresa number of up to six digits, a FamiliaGrupo number of up to three
 * digits and a required description of at most 30 characters.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiFamiliaGrupoModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
        public int FamiliaGrupo { get; set; }

        [Required]
        [MaxLength(30)]
        public string DesFamiliaGrupo { get; set; }

    }
}
