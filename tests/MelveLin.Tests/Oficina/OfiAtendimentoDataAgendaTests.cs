/*
 * Checks visit and agenda rules of the workshop modules. Part queries are built as text, the
 * contact situation change is bound on a recording context, and for the agenda a stop on commit
 * shows whether the module commits a transaction the caller passed in.
 */
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Infra.Interfaces;
using MelveLin.Oficina.Modulo;
using Xunit;

namespace MelveLin.Tests.Oficina
{
    /// <summary>
    /// Visit rules: the parts filters of a kit within a basket, the situation of several selected
    /// contacts, and a caller's transaction given to the agenda dates.
    /// </summary>
    public class OfiAtendimentoDataAgendaTests
    {
        [Fact]
        public void A_kit_in_a_basket_lists_only_the_parts_of_that_kit()
        {
            var modulo = new OfiAtendimentoModulo();

            var sql = modulo.ObterManutencaoAtendimentoPecasQuery(kit: 5, TopmotiveIdCesta: 7);
            var pagina = modulo.ObterManutencaoAtendimentoPecasQueryPaginada(kit: 5, TopmotiveIdCesta: 7);

            // The plain query's parameter is :kit while the paged query's is :Kit; each call must
            // bind the name its own text uses.
            Assert.Contains("OPS.KIT = :kit", sql);
            Assert.Contains("OCTP.ID_CESTA = :TopmotiveIdCesta", sql);
            Assert.Contains("OPS.KIT = :Kit", pagina);
            Assert.Contains("OCTP.ID_CESTA = :TopmotiveIdCesta", pagina);
        }

        [Fact]
        public void Every_selected_contact_gets_the_new_situation()
        {
            var contexto = ContextoGravado.Novo();
            var modulo = ContextoGravado.Modulo<OfiAtendimentoModulo>(contexto.Contexto);

            modulo.AlteraSituacao(1, 1, 8, "10,11");

            var contatos = contexto.Parametros[0].GetType().GetProperty("contatosSelec").GetValue(contexto.Parametros[0]);
            // The comma-separated "10,11" is bound as the long values 10 and 11.
            Assert.Equal(new[] { 10L, 11L }, contatos as IEnumerable<long>);
        }

        [Fact]
        public void The_callers_transaction_is_left_for_the_caller_to_commit()
        {
            var contexto = ContextoGravado.Novo();
            // Any commit on the context would throw the stop, so getting both messages back means
            // neither method committed.
            contexto.PararEm = nameof(IMelveLinDbContext.FazCommit);
            var modulo = ContextoGravado.Modulo<OfiDataAgendaModulo>(contexto.Contexto);
            var transacao = new TransacaoDoChamador();

            Assert.Equal("Data Agenda inserida com sucesso.", modulo.InsereDataAgenda(new OfiDataAgendaModel { QtdTempo = 2 }, transacao));
            Assert.Equal("Data Agenda Excluída com sucesso.", modulo.DeleteDataAgenda(new OfiDataAgendaModel { QtdTempo = 2 }, transacao));
        }

        /// <summary>
        /// A transaction that does nothing and has no connection; it only stands for the caller's
        /// transaction.
        /// </summary>
        private class TransacaoDoChamador : IDbTransaction
        {
            public IDbConnection Connection => null;
            public IsolationLevel IsolationLevel => IsolationLevel.ReadCommitted;
            public void Commit() { }
            public void Rollback() { }
            public void Dispose() { }
        }
    }
}
