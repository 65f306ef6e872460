/*
 * Maps three columns. Contato is a long, wider than the int Cliente, and both Required markers
 * accept zero, so only the 20-character limit on Veiculo can fail.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiPropostaContatoModel
    {
        [Column("VEICULO")]
        [MaxLength(20, ErrorMessage = "Tamanho máximo permitido 20 caracteres.")]
        public string? Veiculo { get; set; }

        [Column("CLIENTE")]
        [Required]
        public int Cliente { get; set; }

        [Column("CONTATO")]
        [Required]
        public long Contato { get; set; }
    }
}
