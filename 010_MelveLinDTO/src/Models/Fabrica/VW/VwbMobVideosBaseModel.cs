/*
 * Key that VwbMobVideosModel inherits: a required ID in 0 through 99999999 and a required MARCA up
 * to four characters.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.VW
{
    public class VwbMobVideosBaseModel
    {
        [Required]
        [Range(0, 99999999, ErrorMessage = "Campo pode ter no máximo de 8 digitos")]
        [Column("ID")]
        public int Id { get; set; }

        [Required]
        [MaxLength(4)]
        [Column("MARCA")]
        public string Marca { get; set; }

    }
}
