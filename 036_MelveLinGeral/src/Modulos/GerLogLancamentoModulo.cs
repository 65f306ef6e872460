/*
 * Reads and deletes entries of GER_LOG_LANCAMENTO, the change log kept per empresa and revenda for
 * service orders and contacts. The read joins GER_USUARIO to add the user's name and returns the
 * entries in SEQUENCIA order. The delete removes all of a contact's entries and can take part in a
 * transaction supplied by the caller.
 */
using System.Collections.Generic;
using System.Data.Common;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;

namespace MelveLin.Geral.Modulos
{
    public class GerLogLancamentoModulo : BaseModulo
    {
        /// <summary>
        /// Chains to the other constructor with a null context, so BaseModulo decides what a null
        /// context means.
        /// </summary>
        public GerLogLancamentoModulo()
        : this(null)
        {
        }

        public GerLogLancamentoModulo(IMelveLinDbContext dbContext)
            : base(dbContext)
        {
        }


        /// <summary>
        /// An entry matches when it has the service order number or the contact itself. For entries
        /// with no NRO_OS, it also matches when it has the contact's CAC_CONTATO.CONTATO_ORIGEM in
        /// the same empresa and revenda. That subquery is compared with =, so it must yield at most
        /// one row or the database raises an error.
        /// </summary>
        public List<ObterOrdemServicoManutencaoLogAlteracoesModel> ObterOrdemServicoManutencaoLogAlteracoes(int Empresa, int Revenda, int NroOS, int Contato)
        {
            var sqlLogLancamento = @"SELECT GLL.SEQUENCIA Sequencia,
	                                  GLL.CONTATO Contato,
	                                  GU.NOME Nome,
	                                  GLL.DTA_ALTERACAO DtaAlteracao,
	                                  GLL.DES_RESUMIDA DesResumida 
                               FROM GER_LOG_LANCAMENTO GLL 
                               INNER JOIN GER_USUARIO GU ON GLL.USUARIO = GU.USUARIO 
                               WHERE GLL.EMPRESA = :Empresa
                                 AND GLL.REVENDA = :Revenda
                                 AND ((GLL.NRO_OS = :NroOS)
                                  OR GLL.CONTATO = :Contato
                                  OR (GLL.CONTATO = (select CAC.CONTATO_ORIGEM 
                                                     from CAC_CONTATO CAC
                                                     where CAC.CONTATO = :Contato
                                                       and CAC.EMPRESA = :Empresa
                                                       and CAC.REVENDA = :Revenda
                                                      AND GLL.NRO_OS IS NULL)))
                               ORDER BY GLL.SEQUENCIA ";

            return DbContext.ObterLista<ObterOrdemServicoManutencaoLogAlteracoesModel>(sqlLogLancamento, new { Empresa, Revenda, NroOS, Contato });
        }

        /// <summary>
        /// Passing dbTransaction lets the delete commit or roll back together with the caller's
        /// other statements on that transaction.
        /// </summary>
        public void ExcluirPorContato(int empresa, int revenda, long contato, DbTransaction dbTransaction = null)
        {
            var sql = @"Delete from GER_LOG_LANCAMENTO
                          where EMPRESA = :empresa
                            and REVENDA = :revenda
                            and CONTATO = :contato";

            DbContext.Execute(sql, new { empresa, revenda, contato }, dbTransaction);
        }
    }
}
