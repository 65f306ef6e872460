/*
 * Adds to the inherited Empresa and Revenda key a required Proposta from 0 to 9999999 and a
 * comment of at most 200 characters; Proposta 10000000 fails with the seven-digit message.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Diagnostics.CodeAnalysis;

namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiPropostaComentarioModel : RegistrosVeiPropostaModel
    {
        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        [Column("PROPOSTA")]
        public int Proposta { get; set; }

        [Column("COMENTARIOS")]
        [MaxLength(200, ErrorMessage = "Tamanho máximo permitido 200 caracteres.")]
        public string Comentarios { get; set; }
    }
}
