/*
 * Request identified by company, dealership, evaluation and user, with an optional seller and a
 * free-text answer. Required on these ints never fails, because an int is never null.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo
{
    public class PostAvaliacaoGerMensagemRequest
    {
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        [Required]
        public int Avaliacao { get; set; }
        [Required]
        public int Usuario { get; set; }
        public int? Vendedor { get; set; }
        public string RespostaPergunta { get; set; }
    }
}
