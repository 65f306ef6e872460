/*
 * Returns every row of IWC_CAMBIO_USADO as code and description pairs, with no filter.
 */
using MelveLin.Contabilidade.Modulo;
using MelveLin.DTO.Enums;
using MelveLin.DTO.Models;
using MelveLin.Faturamento.Modulo;
using MelveLin.Fabrica.GM.Modulo;
using MelveLin.Fabrica.VW.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using System.Collections.Generic;
using System.Data.Common;
using MelveLin.DTO.Models.Veiculo;

namespace MelveLin.Veiculo.Modulo
{
    public class IwcCambioUsadoModulo : BaseModulo
    {
        public List<IwcCambioUsadoModel> ObterListaIwcCambioUsado()
        {
			string strSql = @"SELECT 
						CAMBIO Cambio,
						DES_CAMBIO DesCambio
					FROM IWC_CAMBIO_USADO";
			// The empty anonymous object binds nothing, and no transaction is passed.
			return DbContext.ObterLista<IwcCambioUsadoModel>(strSql, new
			{
			});
		}
    }
}
