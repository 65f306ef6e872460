/*
 * Checks the period rules of PedidosRecebidosTerceirosModulo.
 * ExecutaGeracaoPedidosRecebidosTerceiros refuses, with a 412, an end before the start or an end
 * beyond the following month. ValidaDatasRequest accepts the clamped one-month end and a one-day
 * period. InicializaConsultaPedidos keeps both dates among its parameters when a dealership list
 * is given.
 */
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Fabrica.VW;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.VW.Modulo.AutoPart.Processamentos;
using Xunit;

namespace MelveLin.Tests.Fabrica
{
    /// <summary>The VW AutoPart order generation's period: ordered, and at most one month long.</summary>
    public class VwPedidosRecebidosTerceirosTests
    {
        /// <summary>
        /// DateTime.Parse reads these date-only strings as midnight, so the bounds compare as whole
        /// days.
        /// </summary>
        private static ExecutaGeracaoPedidosRequest Periodo(string ini, string fim) => new ExecutaGeracaoPedidosRequest
        {
            Empresa = 1, Revenda = 1, DataInicial = DateTime.Parse(ini), DataFinal = DateTime.Parse(fim)
        };

        [Theory]
        [InlineData("2024-03-10", "2024-03-09", "Data final inferior a data inicial informada.")]
        [InlineData("2024-01-31", "2024-03-01", "Mês da Data Final deve ser no máximo o mês seguinte da Data Inicial.")]
        public void Generation_rejects_a_bad_period_before_any_query(string ini, string fim, string mensagem)
        {
            // In the second case, a period from day 31 to day 1 of the month after next is refused
            // by the month rule, even though it spans little more than a month of days.
            var erro = Assert.ThrowsAny<BeltaroException>(() => new PedidosRecebidosTerceirosModulo().ExecutaGeracaoPedidosRecebidosTerceiros(Periodo(ini, fim)));

            Assert.Equal(mensagem, erro.Message);
            Assert.Equal(412, erro.GetStatusCode());
        }

        [Fact]
        public void A_period_may_end_on_the_clamped_day_one_month_later()
        {
            // 31/01 + 1 month is 29/02 (2024): that end is allowed, the same day is allowed.
            PedidosRecebidosTerceirosModulo.ValidaDatasRequest(Periodo("2024-01-31", "2024-02-29"));
            PedidosRecebidosTerceirosModulo.ValidaDatasRequest(Periodo("2024-01-31", "2024-01-31"));
        }

        [Fact]
        public void A_dealership_list_keeps_the_period_among_the_query_parameters()
        {
            var request = Periodo("2024-03-01", "2024-03-31");
            request.EmpresaRevenda = "1.2";

            PedidosRecebidosTerceirosModulo.InicializaConsultaPedidos(request, out var parametros, out _, out _);

            // The first out value is used as a string-keyed dictionary, so this cast fails unless
            // it implements IDictionary<string, object>.
            var valores = (IDictionary<string, object>)parametros;
            Assert.Equal(DateTime.Parse("2024-03-01"), valores["DataInicial"]);
            Assert.Equal(DateTime.Parse("2024-03-31"), valores["DataFinal"]);
        }
    }
}
