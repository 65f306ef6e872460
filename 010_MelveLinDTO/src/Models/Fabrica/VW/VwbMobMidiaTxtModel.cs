/*
 * Adds three required columns to the ID and MARCA key: IdMidia in 0 to 99999999, a TITULO of up to
 * 100 characters and a TEXTO body of up to 4000.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.VW
{
    public class VwbMobMidiatxtModel : VwbMobMidiatxtBaseModel
    {
        [Required]
        [Range(0, 99999999, ErrorMessage = "Campo pode ter no máximo de 8 digitos")]
        [Column("ID_MIDIA")]
        public int IdMidia { get; set; }

        [Required]
        [MaxLength(100)]
        [Column("TITULO")]
        public string Titulo { get; set; }

        [Required]
        [MaxLength(4000)]
        [Column("TEXTO")]
        public string Texto { get; set; }

    }
}
