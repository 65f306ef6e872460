/*
 * Records the SQL of several contact-module queries and checks their filters and bindings. One
 * check compares two calls that differ only in searching all dealerships. Another turns a
 * comma-separated contact list into one bound array. Another makes sure an empty id list does not
 * leave empty parentheses. The last reads both halves of the discarded-events mapping.
 */
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.Oficina;
using Xunit;

namespace MelveLin.Tests.CRM
{
    /// <summary>
    /// Contact queries: the open-contact lookup that blocks a new contact, reopening a list of contacts
    /// and the dealer lookup by its ids.
    /// </summary>
    public class CacContatoTests
    {
        [Fact]
        public void The_open_contact_lookup_keeps_to_the_dealership_unless_all_dealerships_are_searched()
        {
            var contexto = ContextoGravado.Novo();
            var modulo = new CacContatoModulo(contexto.Contexto);

            // The two calls differ only in the last argument. With true, all dealerships are
            // searched, so the second statement has no dealer filter.
            modulo.ObterStatusContato(1, 2, 7, "V", false);
            modulo.ObterStatusContato(1, 2, 7, "V", true);

            var sql = contexto.Sql;
            Assert.Contains("CCO.REVENDA = :revenda", sql[0]);
            Assert.DoesNotContain("CCO.REVENDA = :revenda", sql[1]);
        }

        [Fact]
        public void Reopening_several_contacts_binds_one_value_per_contact()
        {
            var contexto = ContextoGravado.Novo();

            // "5,7" is split and bound as the long array {5, 7} under contatosSelec, one value per
            // contact.
            new CacContatoModulo(contexto.Contexto).AlteraSituacaoContatoA(1, 2, "5,7");

            var parametros = contexto.Parametros[0];
            // The parameter object's type isn't known here, so the property is read by reflection.
            Assert.Equal(new long[] { 5, 7 }, parametros.GetType().GetProperty("contatosSelec").GetValue(parametros) as long[]);
        }

        [Fact]
        public void The_dealer_contact_lookup_without_ids_is_valid_sql()
        {
            var contexto = ContextoGravado.Novo();

            new CacContatoModulo(contexto.Contexto).ObterContatoDrabetixDealer(1, 2, "", null);

            // Empty parentheses, as in "IN ()", would be invalid SQL. An empty id string with a
            // null second list must leave none.
            Assert.DoesNotMatch(@"\(\s*\)", contexto.Sql[0]);
        }

        [Fact]
        public void The_discarded_events_half_without_actions_filters_the_user_on_the_contact()
        {
            var contexto = ContextoGravado.Novo();
            // List-returning calls get empty lists instead of null, so the mapping runs through
            // both of its queries.
            contexto.ListasVazias = true;
            var request = new GestaoQuadroMapeamentoRequest { Empresa = 1, SelRegistroRevendas = "2", SelRegistroVendedores = "5", AnoReferencia = 2026 };

            new CacContatoModulo(contexto.Contexto).GerarDadosMapeamento(request, new GestaoQuadroMapeamentoItem { Ordem = EnumGestaoQuadroMapeamentoItemOrdem.AGENDAMENTOS_ADESMARCADOS });

            // The first half filters the user through PROV.USUARIO. The half without actions has
            // to use CC.USUARIO_ABRIU on the contact instead.
            Assert.Contains("PROV.USUARIO", contexto.Sql[0]);
            Assert.Contains("CC.USUARIO_ABRIU", contexto.Sql[1]);
            Assert.DoesNotContain("PROV.USUARIO", contexto.Sql[1]);
        }
    }
}
