/*
 * Returns each IWC_OPCIONAL_USADO entry whose code is positive, as code and description pairs
 * sorted by DES_OPCIONAL_USADO and mapped onto IwcOpcionalUsadoModel through the inherited
 * DbContext.
 */
using System.Collections.Generic;

using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.Veiculo;

namespace MelveLin.Veiculo.Modulo
{
    public class IwcOpcionalUsadoModulo : BaseModulo
    {	
		public List<IwcOpcionalUsadoModel> ObterListaIwcOpcionalUsado()
		{
			string sql =
				@"SELECT 
						OPCIONAL_USADO OpcionalUsado,
						DES_OPCIONAL_USADO DesOpcionalUsado
					FROM IWC_OPCIONAL_USADO
					where OPCIONAL_USADO > 0 order 
						by DES_OPCIONAL_USADO";

			return this.DbContext.ObterLista<IwcOpcionalUsadoModel>(sql, new { });
		}

	}
}
