/*
 * Carries the keys of a service entry plus an optional corrective action and variation reason.
 * Required on the two int keys is met by any value, 0 included, while the five required strings
 * reject null, empty and whitespace-only text.
 */
using System.ComponentModel.DataAnnotations;
using MelveLin.DTO.Models.Oficina;

namespace MelveLin.DTO.Models.Oficina
{
    public class AtualizacaoAcaoMotivoRequest
    {
        [Required]
        public int Empresa { get; set; }

        [Required]
        public int Revenda { get; set; }

        [Required]
        public string Contato { get; set; }

        [Required]
        public string NroSolicitacao { get; set; }

        [Required]
        public string Mecanico { get; set; }

        [Required]
        public string NroOS { get; set; }

        [Required]
        public string NroLancamento { get; set; }

        public string? AcaoCorretiva { get; set; }

        public string? MotivoVariacao { get; set; }
    }
}
