/*
 * Holds the ID and MARCA key shared with VwbMobItemcheckModel: the id must lie in 0 to 99999999,
 * the brand at most four characters.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.VW
{
    public class VwbMobItemcheckBaseModel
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
