/*
 * Holds a rate and single-character flags read for a fiscal operation. Most flags are nullable
 * chars, so an absent value stays null, while IcmsRetidoSubst always holds a char ('\0' when
 * unset).
 */
namespace MelveLin.DTO.Models.Geral
{
    public class CodigoFiscalOperacaoModel
    {
        public double AliquotaIcms { get; set; }
        public char? Antecipacao { get; set; }
        public char IcmsRetidoSubst { get; set; }
        public char? SomaIcmsRetidoNota { get; set; }
        public decimal IcmsRetido { get; set; }
        public char? SomaIcmsRetidoNotaDe { get; set; }
        public char? SomaIcmsRetidoNotaPf { get; set; }
        public char? CalcularIcmsStBruto { get; set; }
        public decimal? PctFecop { get; set; }
    }
}
