/*
 * Requires empresa, revenda and url. Required only rejects a null or empty url, because the int
 * fields always hold a value.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo.Proposta
{
    public class AnexoPropostaModels
    {
        [Required]
        public int empresa { get; set; }
        [Required]
        public int revenda { get; set; }
        [Required]
        public string url { get; set; }
    }
}
