/*
 * Sum result with optional Valor, Documento and Operacao; Natureza is Required, but as a char it
 * is never null.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Contabilidade
{
    public class SomaLancamentoModel
    {
        public decimal? Valor { get; set; }
        public long? Documento { get; set; }
        public long? Operacao { get; set; }

        [Required]
        public char Natureza { get; set; }
    }
}
