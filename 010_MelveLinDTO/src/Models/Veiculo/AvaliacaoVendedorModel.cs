/*
 * Record of a seller's valuation for one evaluation, with data-annotation rules for required
 * fields, numeric ranges and a name of at most 50 characters.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo
{
    public class AvaliacaoVendedorModel
    {
        /// <summary>
        /// Range limits the value, not the digit count: 999999 passes, while 1000000 and negatives
        /// fail.
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        public int Avaliacao { get; set; }

        public int? RevendaVendedor { get; set; }

        [Required]
        public DateTime DtaAvaliacao { get; set; }

        [MaxLength(50)]
        public string Nome { get; set; }

        [Required]
        public decimal ValAvaliacao { get; set; }
    }
}
