/*
 * Adds an IdMidia number limited to 0 through 99999999 and an IMAGEM string of at most 100
 * characters, both required, to the inherited ID and MARCA key.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.VW
{
    public class VwbMobMidiaimgModel : VwbMobMidiaimgBaseModel
    {
        [Required]
        [Range(0, 99999999, ErrorMessage = "Campo pode ter no máximo de 8 digitos")]
        [Column("ID_MIDIA")]
        public int IdMidia { get; set; }

        [Required]
        [MaxLength(100)]
        [Column("IMAGEM")]
        public string Imagem { get; set; }

    }
}
