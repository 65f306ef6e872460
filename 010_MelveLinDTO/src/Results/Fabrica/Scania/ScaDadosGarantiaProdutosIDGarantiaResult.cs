/*
 * Extends ScaDadosGarantiaProdutosResult with the item's text code, its description and
 * IdGarantiaProduto.
 */
namespace MelveLin.DTO.Results.Fabrica.Scania
{
	public class ScaDadosGarantiaProdutosIDGarantiaResult : ScaDadosGarantiaProdutosResult
	{
        public string DescItem { get; set; }

        public string CodItem { get; set; }

        public long IdGarantiaProduto { get; set; }

    }
}
