/*
 * Holds two doubles and three one-character flags; the two nullable flags may be absent, and
 * Required cannot reject the non-nullable ones.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo
{
    public class RetornoFatCodFiscal
    {
        [Required]
        public double AliquotaIcms { get; set; }
        [Required]
        public double IcmsRetido { get; set; }
        public char? Antecipacao { get; set; }
        [Required]
        public char IcmsRetidoSubst { get; set; }
        public char? SomaIcmsRetidoNota { get; set; }
    }
}
