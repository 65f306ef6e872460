/*
 * Request with five required identifiers and a RespondeuPergunta flag; Orcamento is a long, while
 * the others are ints.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class EnviarSmsConsultaOrcamentoModel
    {
        [Required]
        public int Empresa { get; set; }

        [Required]
        public int Revenda { get; set; }

        [Required]
        public int Usuario { get; set; }

        [Required]
        public long Orcamento { get; set; }

        [Required]
        public int Cliente { get; set; }

        /// <summary>
        /// Not marked Required, so when it is omitted the bool stays false.
        /// </summary>
        public bool RespondeuPergunta { get; set; }
    }
}
