/*
 * Request keyed by three required ints: company, dealership and user. Avaliacao is nullable so it
 * can be left out, and AplicacaoFAA is false unless set.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo
{
    public class ObterInputVisiveisCompletaRequest
    {
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        [Required]
        public int Usuario { get; set; }
        public int? Avaliacao { get; set; }
        public bool AplicacaoFAA { get; set; }
    }
}
