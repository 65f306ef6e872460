/*
 * Describes one Percentual for an Empresa, Revenda, Impressora and PosicaoImpressora, together
 * with its CodigoTributacao and Vinculacao.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Faturamento
{
    public class FatImpFiscalAliquotaModel
    {
        [Required]
        public int Empresa { get; set; }

        [Required]
        public int Revenda { get; set; }

        [Required]
        public int Impressora { get; set; }

        /// <summary>
        /// StringLength with MinimumLength 1 accepts one or two characters: "A1" passes, while ""
        /// and "ABC" fail.
        /// </summary>
        [Required]
        [StringLength(2, MinimumLength = 1)]
        public string PosicaoImpressora { get; set; }

        [Required]
        public int CodigoTributacao { get; set; }

        [Required]
        public decimal Percentual { get; set; }

        /// <summary>
        /// Vinculacao must be exactly one character, since the minimum and maximum are both 1.
        /// </summary>
        [Required]
        [StringLength(1, MinimumLength = 1)]
        public string Vinculacao { get; set; }

        public int CodFiscalOperacao { get; set; }
    }
}
