/*
 * Checks two negotiation rules. One is the total, computed from its parts. The other is that a
 * reused open proposal deletes its old payments inside the same transaction as its save, before
 * the new payments are inserted.
 */
using System.Data.Common;
using System.Reflection;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.Infra.Interfaces;
using MelveLin.Tests.Oficina;
using Xunit;

namespace MelveLin.Tests.CRM
{
    /// <summary>
    /// The negotiation total, which counts as the negotiation query does: bonus and accessories added, discount taken off;
    /// and the proposal save.
    /// </summary>
    public class NegociacaoFaaTests
    {
        [Fact]
        public void The_total_adds_bonus_and_accessories_and_takes_off_the_discount()
        {
            var parametros = new ParametrosSomaTotal { SubTotal = 100, ValorBonus = 5, ValorAcessorio = 20, ValorDesconto = 10 };

            // The total is 100 + 5 bonus + 20 accessories − 10 discount = 115.
            Assert.Equal(115, new NegociacaoFaaModulo(ContextoGravado.Novo().Contexto).SomaTotal(parametros));
        }

        [Fact]
        public void A_reused_open_proposal_loses_its_old_payments_only_in_the_save_transaction()
        {
            // A recording context from OfiServicosRegrasTests that also keeps, index for index
            // with Sql, the transaction each statement ran in.
            var contexto = (OfiServicosRegrasTests.ContextoComTransacao)(object)DispatchProxy.Create<IMelveLinDbContext, OfiServicosRegrasTests.ContextoComTransacao>();
            var transacao = new OfiServicosRegrasTests.TransacaoFalsa();
            // Any call returning a DbTransaction gets this fake, so the save's transaction is an
            // object the test can compare.
            contexto.Respostas[typeof(DbTransaction)] = transacao;
            var negFaa = new GerarNegociacaoModel { Empresa = 1, Revenda = 1, Sequencia = 9, Veiculo = "V1", Modelo = "M" };

            typeof(NegociacaoFaaModulo).GetMethod("GravaProposta", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(new NegociacaoFaaModulo(contexto.Contexto), new object[] { negFaa, null, 5, "V1" });

            var i = contexto.Sql.FindIndex(s => s.Contains("delete from VEI_PAGAMENTO"));
            // The delete must exist and come no later than the insert. If the insert is missing,
            // FindIndex gives −1 and the range check fails.
            Assert.InRange(i, 0, contexto.Sql.FindIndex(s => s.Contains("INSERT INTO VEI_PAGAMENTO")));
            // The delete ran in the save's own transaction.
            Assert.Same(transacao, contexto.Transacoes[i]);
        }
    }
}
