/*
 * Builds the ordered query over CAC_PASTA_SELECAO and returns one company's folder rows, including
 * each folder's parent id and description, as models.
 */
using System.Collections.Generic;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Infra.Modulos;

namespace MelveLin.CRM.Modulo
{
    public class CacPastaSelecaoModulo : BaseModulo
    {
        /// <summary>
        /// Appends whereClause verbatim, so it must start with a space; null or empty returns every
        /// company's rows. The ORDER BY is added after the filter in both cases.
        /// </summary>
        private string SqlCacPastaSelecao(string whereClause)
        {
            const string sql = @"SELECT
                                EMPRESA           Empresa,
                                PASTA_SELECAO     PastaSelecao,
                                PASTA_SELECAO_PAI PastaSelecaoPai,
                                DES_PASTA         DesPasta
                            FROM
                                CAC_PASTA_SELECAO";

            var sqlString = sql;
            if (!string.IsNullOrEmpty(whereClause))
            {
                sqlString = sqlString + whereClause;
            }

            sqlString = sqlString + " ORDER BY EMPRESA, PASTA_SELECAO, PASTA_SELECAO_PAI, DES_PASTA";
            return sqlString;
        }

        public List<CacPastaSelecaoModel> ObterListaCacPastaSelecao(int empresa)
        {
            // The :Empresa placeholder is bound from the anonymous object's Empresa property.
            const string whereClause = " WHERE EMPRESA = :Empresa";
            return DbContext.ObterLista<CacPastaSelecaoModel>(SqlCacPastaSelecao(whereClause), new { Empresa = empresa });
        }
    }
}
