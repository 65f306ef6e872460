/*
 * Puts the integer keys Empresa, Revenda and ObservacaoPadrao in a base class, and the derived
 * class adds Abreviada (at most 30 characters) and Observacao (at most 4000). Required rejects
 * either string when it is null, empty or whitespace-only.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class GerObservacaoPadraoBaseModel
    {
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        [Required]
        public int ObservacaoPadrao { get; set; }
    }

    public class GerObservacaoPadraoModel : GerObservacaoPadraoBaseModel
    {

        [Required]
        [MaxLength(30)]
        public string Abreviada { get; set; }
        [Required]
        [MaxLength(4000)]
        public string Observacao { get; set; }

    }
}
