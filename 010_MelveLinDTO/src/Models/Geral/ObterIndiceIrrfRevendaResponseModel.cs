/*
 * Receives one row of IRRF, ISSQN and INSS settings, plus city and state, for a revenda. Every
 * property is non-nullable, so a decimal that is never set stays 0 and a char stays '\0'.
 */
using MelveLin.Utils;

namespace MelveLin.DTO.Models.Geral
{
    /// <summary>
    /// Columns mapped by name from a query result through the Column attribute in MelveLin.Utils.
    /// </summary>
    public class ObterIndiceIrrfRevendaResponseModel
    {
        [Column("CALCULAR_RETENCAO_ISSQN")]
        public string CalcularRetencaoIssqn { get; set; }
        [Column("ISSQN_MINIMO_RETENCAO")]
        public decimal IssqnMinimoRetencao { get; set; }
        [Column("PCT_INSS")]
        public decimal PctInss { get; set; }
        [Column("CIDADE")]
        public string Cidade { get; set; }
        [Column("UF")]
        public string Uf { get; set; }
        /// <summary>
        /// The flags here are single chars, whereas CalcularRetencaoIssqn is a full string.
        /// </summary>
        [Column("VERIFICA_MUNICIPIO")]
        public char VerificaMunicipio { get; set; }
        [Column("ARREDONDA_ISSQN")]
        public char ArredondaIssqn { get; set; }
        [Column("VAL_MINIMO_RETER_IRRF")]
        public decimal ValMinimoReterIrrf { get; set; }
        [Column("ICMSDESONERADO_NOVAFORMULA")]
        public char IcmsdesoneradoNovaformula { get; set; }
    }
}
