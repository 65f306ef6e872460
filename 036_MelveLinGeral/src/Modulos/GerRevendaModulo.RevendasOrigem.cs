using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Models.Geral;
using MelveLin.Infra.Modulos;

namespace MelveLin.Geral.Modulos
{
    public partial class GerRevendaModulo : BaseModulo
    {
        /// <summary>
        /// The company's branches (code and trade name) in branch order, the list the origin
        /// selectors show and the parts substitution walks through.
        /// </summary>
        public List<ObterRevendaOrigemRS> ObterListaRevendasOrigem(int empresa, IDbTransaction transaction = null)
        {
            var query = @"SELECT REVENDA Revenda,
                                 NOME_FANTASIA NomeFantasia
                            FROM GER_REVENDA
                           WHERE EMPRESA = :empresa
                           ORDER BY REVENDA";

            return this.DbContext.ObterLista<ObterRevendaOrigemRS>(query, new { empresa }, transaction: transaction, buffered: true);
        }
    }
}
