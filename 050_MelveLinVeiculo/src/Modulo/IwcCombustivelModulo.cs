/*
 * Reads every row of IWC_COMBUSTIVEL, unfiltered and unordered, and maps the code and description
 * columns onto IwcCombustivelModel through the inherited DbContext.
 */
using System.Collections.Generic;

using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.Veiculo;

namespace MelveLin.Veiculo.Modulo
{
    public class IwcCombustivelModulo : BaseModulo
    {
		public List<IwcCombustivelModel> ObterListaIwcCombustivel()
		{
			string sql =
				@"SELECT 
						COMBUSTIVEL Combustivel,
						DES_COMBUSTIVEL DesCombustivel
					FROM IWC_COMBUSTIVEL ";

			return this.DbContext.ObterLista<IwcCombustivelModel>(sql, new { });
		}

	}
}
