/*
 * One service row shaped like ScaDadosGarantiaAutomaticaPecasResult: a service id, an optional
 * value, labour text, NroLancamentoSol and Quantidade.
 */
namespace MelveLin.DTO.Results.Fabrica.Scania
{
	public class ScaDadosGarantiaAutomaticaServicosResult
	{
        public int Servico { get; set; }

        public double? ValServico { get; set; }

        public string? MaoDeObra { get; set; }

        public string? DesResumida { get; set; }

        public int NroLancamentoSol { get; set; }

        public double Quantidade { get; set; }
    }
}
