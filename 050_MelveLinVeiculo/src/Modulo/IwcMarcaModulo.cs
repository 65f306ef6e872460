/*
 * Lists IWC_MARCA codes and descriptions whose MARCA is positive, sorted alphabetically by
 * DES_MARCA and mapped onto IwcMarcaModel through the inherited DbContext.
 */
using System.Collections.Generic;

using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.Veiculo;

namespace MelveLin.Veiculo.Modulo
{
    public class IwcMarcaModulo : BaseModulo
    {
		public List<IwcMarcaModel> ObterListaIwcMarca()
		{
			string sql =
				@"SELECT 
						MARCA Marca,
						DES_MARCA DesMarca
					FROM IWC_MARCA where MARCA > 0 order by DES_MARCA";

			return this.DbContext.ObterLista<IwcMarcaModel>(sql, new { });
		}

	}
}
