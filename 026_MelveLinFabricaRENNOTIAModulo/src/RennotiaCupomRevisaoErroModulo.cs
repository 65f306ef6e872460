/*
 * Reads and deletes the error rows stored in RENNOTIA_CUPOM_REVISAO_ERRO for one service order,
 * identified by company, dealer and order number. Both operations go through the DbContext
 * supplied by the base module. The delete can also join a transaction the caller passes in.
 */
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Fabrica.RENNOTIA.Modulo
{
    public class RennotiaCupomRevisaoErroModulo : BaseModulo
    {
        #region ' Construtores '
        public RennotiaCupomRevisaoErroModulo()
        { }

        public RennotiaCupomRevisaoErroModulo(IMelveLinDbContext dbContext) : base(dbContext)
        { }
        #endregion
        #region ' Métodos Uteis '
        /// <summary>
        /// Retorna a query de selecao. Pode ser informada a passagem de uma whereclause.
        /// </summary>
        private static string SqlCupomRevisaoErro(string whereClause)
        {
            // The where clause is appended verbatim with no separator, so a caller's fragment must
            // begin with its own whitespace, as the one in ObterListaCupomRevisaoErro does.
            var sql = @"SELECT
	                                EMPRESA Empresa,
	                                REVENDA Revenda,
	                                NRO_OS NroOs,
	                                SEQUENCIAL Sequencial,
	                                DES_ERRO DesErro
                                FROM
	                                RENNOTIA_CUPOM_REVISAO_ERRO";

            if (!string.IsNullOrEmpty(whereClause))
            {
                sql += whereClause;
            }

            return sql;
        }
        #endregion

        #region 'Obter'
        public List<RennotiaCupomRevisaoErroModel> ObterListaCupomRevisaoErro(int empresa, int revenda, int nroOs)
        {
            var sql = SqlCupomRevisaoErro(@" WHERE
	                                    EMPRESA = :Empresa
	                                    AND REVENDA = :Revenda
	                                    AND NRO_OS = :NroOs");

            // The list holds every error row matching the three keys, so one order can return
            // several rows, or none.
            return DbContext.ObterLista<RennotiaCupomRevisaoErroModel>(sql, new { Empresa = empresa, Revenda = revenda, NroOs = nroOs });
        }
        #endregion

        #region 'Excluir'
        /// <summary>
        /// Removes all error rows of the order in one statement. Passing a transaction lets the
        /// delete commit or roll back together with the caller's other writes.
        /// </summary>
        public void ExcluirCupomRevisaoErro(int empresa, int revenda, int nroOs, IDbTransaction transaction = null)
        {
            var sql = @"DELETE
								FROM
									RENNOTIA_CUPOM_REVISAO_ERRO
								WHERE
	                                EMPRESA = :Empresa
	                                AND REVENDA = :Revenda
	                                AND NRO_OS = :NroOs";

            DbContext.Execute(sql, new { Empresa = empresa, Revenda = revenda, NroOs = nroOs }, transaction);
        }
        #endregion
    }
}
