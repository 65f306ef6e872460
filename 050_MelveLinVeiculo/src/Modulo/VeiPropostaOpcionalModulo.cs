/*
 * Deletes all optional items of one proposal, identified by empresa, revenda and proposta, through
 * an injectable database context and an optional transaction.
 */
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Data;

namespace MelveLin.Veiculo.Modulo
{
    public class VeiPropostaOpcionalModulo : BaseModulo
    {
        public VeiPropostaOpcionalModulo(IMelveLinDbContext dbContext = null) : base(dbContext)
        {
        }

        public int ExcluirTodosOpcionais(int empresa, int revenda, int proposta, IDbTransaction transaction = null)
        {
            string sql = @"DELETE FROM VEI_PROPOSTA_OPCIONAL
                                WHERE EMPRESA = :empresa
                                  AND REVENDA = :revenda
                                  AND PROPOSTA = :proposta";

            // Returns the number of rows deleted, which is zero when the proposal has no optional
            // items.
            return DbContext.Execute(sql, new { empresa, revenda, proposta }, transaction);
        }
    }
}
