/*
 * A truck PBT entry: a code capped at ten digits (0 to 9999999999) and a description of at most 50
 * characters.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiCaminhoesPbtModel
    {
        [Required]
        [Range(0, 9999999999)]
        public long CaminhoesPbt { get; set; }
        [Required]
        [MaxLength(50)]
        public string DesCaminhoesPbt { get; set; }
    }
}
