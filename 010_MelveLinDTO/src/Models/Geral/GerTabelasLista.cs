/*
 * Pairs a required IdProcesso of up to 40 characters with a required Descricao of up to 1000, plus
 * an optional CampoOp1.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Geral
{
    public class GerTabelasLista
    {
        [Required()]
        [MaxLength(40)]
        public string IdProcesso { get; set; }

        [Required()]
        [MaxLength(1000)]
        public string Descricao { get; set; }

        [MaxLength(40)]
        public string? CampoOp1 { get; set; }
    }
}
