using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using MelveLin.Application.VEP.Modulo;
using MelveLin.Application.VEP.Modulo.Expedicao;
using MelveLin.Application.VEP.Modulo.Gestao;
using MelveLin.DTO.Models.VEP.Gestao;
using MelveLin.DTO.Requests.VEP;
using MelveLin.DTO.Results.VEP;
using Xunit;

namespace MelveLin.Tests.Veiculo
{
    /// <summary>
    /// External sales (VEP) pieces that decide without a database: the salesperson-type condition
    /// of the contact distribution search, the last-invoice SQL of each customer, and the slip
    /// (romaneio) button of the dispatch check screen.
    /// </summary>
    public class VepConsultasTests
    {
        private const BindingFlags Privado = BindingFlags.NonPublic | BindingFlags.Instance;

        [Fact]
        public void Salesperson_types_picked_together_stay_inside_one_condition()
        {
            var filtro = new FiltroDistribuiContatosModel { ClienteCarteiraTipoBalcao = true, ClienteCarteiraTipoExterno = true };

            var sql = (string)typeof(DistribuiContatosModulo).GetMethod("ObterCondicaoTipoVendedor", Privado)
                .Invoke(new DistribuiContatosModulo(), new object[] { filtro });

            // " and (" opens one group that only the last character closes, so the OR between
            // counter and external cannot escape the company, branch and portfolio conditions.
            var grupo = sql.Trim().Substring(3).Trim();
            var nivel = 0;
            for (var i = 0; i < grupo.Length; i++)
            {
                nivel += grupo[i] == '(' ? 1 : grupo[i] == ')' ? -1 : 0;
                Assert.True(nivel > 0 || i == grupo.Length - 1, sql);
            }
            Assert.Equal(0, nivel);
        }

        [Fact]
        public void Last_invoice_of_every_customer_is_the_customers_own_latest()
        {
            var modulo = new VendaExternaPecasModulo();

            // Every customer (code 0): the highest operation is taken per customer, not over all.
            var sql = modulo.ObterSQLUltimaNotaCliente(0);
            Assert.Matches(@"FC1\.CLIENTE\s*=\s*FMC\.CLIENTE", sql);

            // Retroactive without the aggregated table joins no FC, so it must not name it.
            var retroativo = modulo.ObterSQLUltimaNotaCliente(0, obterRetroativos: true);
            Assert.DoesNotMatch(@"\bFC\.", retroativo);
        }

        [Fact]
        public void Promotions_are_those_of_the_salespersons_own_department()
        {
            var ctx = ContextoGravado.Novo();

            ContextoGravado.Modulo<PromocoesClienteModulo>(ctx.Contexto).ObterListaPromocoes(1, 1, 7, 10);

            // GER_DEPARTAMENTO joined by company and branch alone gives every department of the branch.
            Assert.Matches(@"GD\.DEPARTAMENTO\s*=\s*FV\.DEPARTAMENTO", ctx.Sql[ctx.Sql.Count - 1]);
        }

        [Fact]
        public void Days_without_contact_in_detail_group_by_client()
        {
            var ctx = ContextoGravado.Novo();

            var sql = ContextoGravado.Modulo<VendaExternaPecasModulo>(ctx.Contexto).ObterSQLDiasSemContato(1, 1, false, -1, "");

            // The detailed form selects CC.CLIENTE beside max(), which needs the GROUP BY.
            Assert.Matches(@"group by CC\.CLIENTE\s*$", sql);
        }

        [Fact]
        public void A_first_time_buyer_is_not_a_reactivated_client()
        {
            var modulo = (VisaoGeralVendedorModulo)RuntimeHelpers.GetUninitializedObject(typeof(VisaoGeralVendedorModulo));

            var sql = (string)typeof(VisaoGeralVendedorModulo).GetMethod("SqlConsultaVendasClientesReativados", Privado)
                .Invoke(modulo, new object[] { true });

            // Reactivated needs a sale before the 91-day gap; with none the client is new.
            Assert.Matches(@"NOT \(NOT EXISTS[\s\S]*FC1\.DTA_ENTRADA_SAIDA < \(NOTA\.DTA_ENTRADA_SAIDA - 91\)", sql);
        }

        [Fact]
        public void Slip_button_shows_when_any_line_has_a_problem_not_only_the_last()
        {
            var modulo = (ExpedicaoModulo)RuntimeHelpers.GetUninitializedObject(typeof(ExpedicaoModulo));
            var processar = typeof(ExpedicaoModulo).GetMethod("ProcessarVisibilidadeBotaoRomaneio", Privado);
            var request = new ExpedicaoRequest { ExibeExpedicaoBalcao = 'N' };
            var resultado = new ExpedicaoResult
            {
                ExpedicaoItem = new List<ExpedicaoItemModel> { new ExpedicaoItemModel { Motivo = 3 }, new ExpedicaoItemModel() }
            };

            foreach (var item in resultado.ExpedicaoItem)
                processar.Invoke(modulo, new object[] { item, request, 'E', resultado });

            Assert.True(resultado.BotaoRomaneioVisivel);
            Assert.Equal(new[] { true, false }, resultado.ExpedicaoItem.ConvertAll(x => x.RetirarProblemaItem).ToArray());
        }
    }
}
