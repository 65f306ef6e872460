/*
 * Removes TOY_SINTOMAS_SOLICITACAO rows for one company, dealer and contact, running on the
 * database context held by BaseModulo.
 */
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Data;

namespace MelveLin.Fabrica.Selrozo.Modulos
{
    public class ToySintomasSolicitacaoModulo : BaseModulo
    {
        /// <summary>
        /// The parameterless constructor passes a null context to the base class.
        /// </summary>
        public ToySintomasSolicitacaoModulo() : this(null)
        {
        }

        public ToySintomasSolicitacaoModulo(IMelveLinDbContext dbContext)
            : base(dbContext)
        {
        }


        /// <summary>
        /// Deletes every matching row within the caller's transaction. Committing or rolling back
        /// is left to the caller.
        /// </summary>
        public void DeletarToySintomasSolicitacao(int empresa, int revenda, long contato, IDbTransaction transaction)
        {
            string sql = $@"Delete from TOY_SINTOMAS_SOLICITACAO
                                          where EMPRESA = :empresa
                                            and REVENDA = :revenda
                                            and CONTATO = :contato ";
            DbContext.Execute(sql, new { empresa, revenda, contato }, transaction);
        }
    }
}
