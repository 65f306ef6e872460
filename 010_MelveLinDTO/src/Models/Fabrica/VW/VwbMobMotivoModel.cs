/*
 * Extends the ID and MARCA key with a required DESCRICAO of up to 100 characters and a required
 * AJUDA text of up to 400.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.VW
{
    public class VwbMobMotivoModel : VwbMobMotivoBaseModel
    {
        [Required]
        [MaxLength(100)]
        [Column("DESCRICAO")]
        public string Descricao { get; set; }

        [Required]
        [MaxLength(400)]
        [Column("AJUDA")]
        public string Ajuda { get; set; }

    }
}
