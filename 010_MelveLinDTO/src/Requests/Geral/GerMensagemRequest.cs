/*
 * Limits sender and recipient ids to five digits and requires a subject of up to 50 characters and
 * a body of up to 4000, with whitespace-only text rejected; the two status chars carry no checks,
 * and SituacaoOrigem may be null.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Geral
{
    public class GerMensagemRequest
    {
        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int UsuarioOrigem { get; set; }

        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int UsuarioDestino { get; set; }

        [Required]
        [MaxLength(50)]
        public string Assunto { get; set; }

        [Required]
        [MaxLength(4000)]
        public string Mensagem { get; set; }
        public char Situacao { get; set; }
        public char? SituacaoOrigem { get; set; }
    }
}
