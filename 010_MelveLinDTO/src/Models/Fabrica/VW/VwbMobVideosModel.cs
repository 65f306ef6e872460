using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.VW
{
    /// <summary>
    /// Adds a required DESCRICAO and an optional URL, each capped at 100 characters, to the
    /// inherited ID and MARCA key.
    /// </summary>
    public class VwbMobVideosModel : VwbMobVideosBaseModel
    {
        [Required]
        [MaxLength(100)]
        [Column("DESCRICAO")]
        public string Descricao { get; set; }

        [MaxLength(100)]
        [Column("URL")]
        public string Url { get; set; }

    }
}
