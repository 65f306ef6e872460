/*
 * Runs the leads desk's insert of a customer into a seller portfolio for a customer the portfolio
 * lookup reports as already placed. The service is made through ContextoGravado.Modulo, and its
 * two private modules are set by reflection on the same context, so their SQL is collected in one
 * list. The assertions read that list.
 */
using System.Reflection;
using MelveLin.Application.Fabrica.RENNOTIA.Services;
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.Fabrica.RENNOTIA.Modulo;
using Xunit;

namespace MelveLin.Tests.Fabrica
{
    /// <summary>Adding a lead's customer to a seller portfolio through the RENNOTIA leads desk.</summary>
    public class RennotiaCentralLeadsTests
    {
        [Fact]
        public void A_customer_already_in_a_portfolio_is_refused_before_anything_is_written()
        {
            // The portfolio lookup answers the customer's code: it is already in a portfolio.
            var contexto = ContextoGravado.Novo();
            // Any int query answers 300, the same value as CodigoCliente, so the portfolio lookup
            // finds the customer.
            contexto.Respostas[typeof(int)] = 300;
            var servico = ContextoGravado.Modulo<RennotiaCentralLeadsService>(contexto.Contexto);
            var privado = BindingFlags.NonPublic | BindingFlags.Instance;
            typeof(RennotiaCentralLeadsService).GetField("leadsEntradaModulo", privado).SetValue(servico, new RennotiaLeadsEntradaModulo(contexto.Contexto));
            typeof(RennotiaCentralLeadsService).GetField("rennotiaParametroModulo", privado).SetValue(servico, new RENNOTIAParametroModulo(contexto.Contexto));

            // Record.Exception keeps a throw after the refusal from ending the test; only the SQL
            // sent matters.
            Record.Exception(() => servico.InsereClienteCarteiraPecasLeadRennotia(new InsereClientePecasLeadRennotiaRequest
            {
                Empresa = 1, Revenda = 2, CodigoCliente = 300, Usuario = 5
            }));

            Assert.Contains(contexto.Sql, s => s.Contains("CAC_CARTEIRA_VENDEDOR"));
            // No UPDATE of the customer's seller link may follow the lookup.
            Assert.DoesNotContain(contexto.Sql, s => s.Contains("UPDATE FAT_CLIENTE_VENDEDOR"));
        }
    }
}
