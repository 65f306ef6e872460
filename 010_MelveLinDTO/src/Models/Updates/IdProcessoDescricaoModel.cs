/*
 * Pairs a required IdProcesso of up to 40 characters with a required Descricao of up to 1000.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Updates
{
    public class IdProcessoDescricaoModel
    {
        [Required()]
        [MaxLength(40)]
        public string IdProcesso { get; set; }

        [Required()]
        [MaxLength(1000)]
        public string Descricao { get; set; }
    }
}
