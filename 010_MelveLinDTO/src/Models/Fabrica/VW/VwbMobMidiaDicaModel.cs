/*
 * Adds a required TEXTO body of up to 4000 characters and a required ATIVO character to the ID and
 * MARCA key.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.VW
{
    public class VwbMobMidiadicaModel : VwbMobMidiadicaBaseModel
    {
        [Required]
        [MaxLength(4000)]
        [Column("TEXTO")]
        public string Texto { get; set; }

        [Required]
        [Column("ATIVO")]
        public char Ativo { get; set; }

    }
}
