/*
 * Service line of an evaluation. Every key and text field is Required, and DesServico must be
 * non-blank and at most 40 characters, while IdParteVeiculo and IdFoto are optional.
 */
using System.ComponentModel.DataAnnotations;

namespace Beltaro.Automotivo.Relatorios.DTO.Requests
{
    public class VeiAvaliacaoServModel
    {
        [Required]
        public int Empresa { get; set; }

        [Required]
        public int Avaliacao { get; set; }

        [Required]
        public int Sequencia { get; set; }

        [Required]
        [MaxLength(40)]
        public string DesServico { get; set; }

        [Required]
        public decimal ValServico { get; set; }

        public long? IdParteVeiculo { get; set; }

        public long? IdFoto { get; set; }
    }
}
