using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;

namespace MelveLin.Fabrica.RENNOTIA.Modulo
{
    /// <summary>
    /// Lists every usage with no filter, sorted by description, through the inherited DbContext.
    /// This class declares no constructor taking a context.
    /// </summary>
    public class RennotiaUtilizacaoModelo : BaseModulo
    {
        public List<RennotiaUtilizacaoModel> ObterListaUtilizacao()
        {
            // Aliases map the columns onto Utilizacao and DesUtilizacao.
            string sql = @"SELECT
	                                UTILIZACAO Utilizacao,
	                                DES_UTILIZACAO DesUtilizacao
                                FROM
	                                RENNOTIA_UTILIZACAO
                                ORDER BY
	                                DES_UTILIZACAO";
            return DbContext.ObterLista<RennotiaUtilizacaoModel>(sql);
        }
    }
}
