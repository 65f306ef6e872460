/*
 * Reads UTILIZA_EMPENHO for one empresa and revenda pair, with no transaction, and returns true
 * only when the value equals "S".
 */
using MelveLin.Infra.Modulos;

namespace MelveLin.GestaoMateriaisConsumo.Modulos
{
	public class GmaParametroRevendaModulo : BaseModulo
	{
		public bool UtilizaEmpenho(int empresa, int revenda)
		{
			var sql = $@"select UTILIZA_EMPENHO from GMA_PARAMETRO_REVENDA where EMPRESA = :empresa and REVENDA = :revenda";
			var result = DbContext.ExecuteScalar<string>(sql, new { empresa, revenda }, transaction: null);

			return result == "S";
		}
	}
}
