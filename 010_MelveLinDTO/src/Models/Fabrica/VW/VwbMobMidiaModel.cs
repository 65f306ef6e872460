/*
 * Adds a required description of up to 200 characters and an optional ID_DICA number that stays
 * null when absent.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.VW
{
    public class VwbMobMidiaModel : VwbMobMidiaBaseModel
    {
        [Required]
        [MaxLength(200)]
        [Column("DESCRICAO")]
        public string Descricao { get; set; }

        [Column("ID_DICA")]
        public int? IdDica { get; set; }

    }
}
