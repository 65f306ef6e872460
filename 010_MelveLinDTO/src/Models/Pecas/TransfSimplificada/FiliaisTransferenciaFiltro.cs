/*
 * Holds a filter for transfer branches. Each nullable property names a table-aliased column
 * through SQLPaginacaoFiltro.
 */
using MelveLin.Utils.Model;

namespace MelveLin.DTO.Models.Pecas.TransfSimplificada
{
	public class FiliaisTransferenciaFiltro
	{
		[SQLPaginacaoFiltro("PTS.EMPRESA")]
		public int? FEmpresa { get; set; }

		[SQLPaginacaoFiltro("PTS.REVENDA")]
		public int? FRevenda { get; set; }

		[SQLPaginacaoFiltro("GR.NOME_FANTASIA")]
		public string NomeFantasia { get; set; }
	}
}
