/*
 * One part row with stock item ids, an optional unit price and a description. It also holds
 * NroLancamentoSol and a fractional Quantidade stored as a double.
 */
namespace MelveLin.DTO.Results.Fabrica.Scania
{
	public class ScaDadosGarantiaAutomaticaPecasResult
	{
        public int ItemEstoque { get; set; }

        public double? ValUnitario { get; set; }

        public string? ItemEstoquePub { get; set; }

        public string? DesItemEstoque { get; set; }

        public int NroLancamentoSol { get; set; }

        public double Quantidade { get; set; }
    }
}
