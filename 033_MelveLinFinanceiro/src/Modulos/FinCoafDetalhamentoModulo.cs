/*
 * Keeps one detail text per Empresa, Revenda and Contato in FIN_COAF_DETALHAMENTO by deleting any
 * existing row for that key and then inserting the model's text, both through the same optional
 * transaction.
 */
using MelveLin.DTO.Models.Financeiro;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Data;

namespace MelveLin.Financeiro.Modulos
{
    public class FinCoafDetalhamentoModulo : BaseModulo, IFinCoafDetalhamentoModulo
    {
        public FinCoafDetalhamentoModulo(IMelveLinDbContext dbContext = null) : base(dbContext) {}

        public void SalvarCoafDetalhamento(FinCoafDetalhamentoModel model, IDbTransaction transaction = null)
        {
            // Deleting first turns the save into a replace, so saving the same key twice leaves
            // one row, not two. When a transaction is passed, both statements commit or roll back
            // together.
            ExcluirCoafDetalhamento(model, transaction);

            string sql = @"INSERT INTO FIN_COAF_DETALHAMENTO (
                               EMPRESA, REVENDA, CONTATO, DES_DETALHAMENTO)
                               VALUES (:Empresa, :Revenda, :Contato, :DesDetalhamento)";

            DbContext.Execute(sql, model, transaction);
        }

        public void ExcluirCoafDetalhamento(FinCoafDetalhamentoModel model, IDbTransaction transaction)
        {
            string sql = @"DELETE FROM FIN_COAF_DETALHAMENTO
                                     WHERE EMPRESA = :Empresa
                                       AND REVENDA = :Revenda
                                       AND CONTATO = :Contato";

            DbContext.Execute(sql, model,transaction);
        }
    }
}
