/*
 * Checks that updating a summarized monthly balance runs its row lookup in the transaction the
 * caller passes. The test uses a recording context that keeps the transaction of each statement.
 */
using System.Reflection;
using MelveLin.Contabilidade.Modulo;
using MelveLin.Infra.Interfaces;
using MelveLin.Tests.Oficina;
using Xunit;

namespace MelveLin.Tests.Contabilidade
{
    /// <summary>
    /// The monthly summarized balances (CTB_SALANT_MES).
    /// </summary>
    public class CtbSalantMesTests
    {
        [Fact]
        public void A_posting_looks_for_the_account_month_row_in_the_callers_transaction()
        {
            var contexto = (OfiServicosRegrasTests.ContextoComTransacao)(object)DispatchProxy.Create<IMelveLinDbContext, OfiServicosRegrasTests.ContextoComTransacao>();
            contexto.Respostas[typeof(int)] = 1;   // the month is summarized and the account's row exists
            var modulo = ContextoGravado.Modulo<CtbSalantMesModulo>(contexto.Contexto);
            var transacao = new OfiServicosRegrasTests.TransacaoFalsa();

            // The caller's transaction is the last argument. Every other value only needs to get
            // the posting through to the row lookup.
            modulo.AtualizaSaldoSumarizado("L", "I", "", "", "1101", "D", 1, 1, 202401, null, null, null, null, null, 100m, transacao);

            // The statement that filters by account is the lookup for the account-month row. It
            // must use the caller's transaction so it sees that transaction's uncommitted work.
            var i = contexto.Sql.FindIndex(s => s.Contains("and CONTA = :conta"));
            Assert.Same(transacao, contexto.Transacoes[i]);
        }
    }
}
