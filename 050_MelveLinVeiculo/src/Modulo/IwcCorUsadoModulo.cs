/*
 * Loads color codes and descriptions from IWC_COR_USADO, dropping rows whose COR is zero or below,
 * in whatever order the database returns them.
 */
using System.Collections.Generic;

using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.Veiculo;

namespace MelveLin.Veiculo.Modulo
{
    public class IwcCorUsadoModulo : BaseModulo
    {
		public List<IwcCorUsadoModel> ObterListaIwcCorUsado()
		{
			string sql =
				@"SELECT 
						COR Cor,
						DES_COR DesCor
					FROM IWC_COR_USADO
					WHERE COR > 0 ";

			return this.DbContext.ObterLista<IwcCorUsadoModel>(sql, new { });
		}
	}
}
