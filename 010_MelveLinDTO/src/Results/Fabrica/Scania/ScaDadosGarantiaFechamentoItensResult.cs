/*
 * One item line holding QtdeReclamado, QtdePago and QtdeDiferenca as separate doubles.
 * QtdeDiferenca is stored, not computed, so it equals QtdeReclamado minus QtdePago only if the
 * caller sets it that way.
 */
namespace MelveLin.DTO.Results.Fabrica.Scania
{
	public class ScaDadosGarantiaFechamentoItensResult
	{
        public int Linha { get; set; }

        public string? DescLinha { get; set; }

        public string? Item { get; set; }

        public string? DescItem { get; set; }                

        public double QtdeReclamado { get; set; }

        public double QtdePago { get; set; }

        public double QtdeDiferenca { get; set; }

        public char Tipo { get; set; }

        /// <summary>
        /// Both id fields are non-nullable longs, so an unset one reads 0.
        /// </summary>
        public long IdRetornoGarantiaItensPec { get; set; }

        public long IdRetornoGarantiaItensMo { get; set; }

        public char? Acao { get; set; }
    }
}
