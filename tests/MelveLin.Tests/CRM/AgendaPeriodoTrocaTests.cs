/*
 * Tests two paths of AgendaPeriodoTrocaModulo. The first checks that a model filter's SQL clause
 * and its parameter object use the same bind name, validaModelo. The second checks that
 * RemoveRegistros, given a 30-day window, keeps only the sale-type rows whose next trade-in date
 * falls inside it.
 */
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.CRM;
using MelveLin.Modulos.CRM.Cadastros;
using Xunit;

namespace MelveLin.Tests.CRM
{
    /// <summary>
    /// The trade-in agenda search over all vehicles: its list filters and its day window.
    /// </summary>
    public class AgendaPeriodoTrocaTests
    {
        [Fact]
        public void A_list_filter_is_bound_under_the_name_its_clause_uses()
        {
            var contexto = ContextoGravado.Novo();
            // The test expects Consultar to end with ContextoGravado.Parada once it reaches
            // ObterLista. It then inspects the first SQL text and the first parameter object
            // recorded up to that point.
            contexto.PararEm = "ObterLista";

            Assert.Throws<ContextoGravado.Parada>(() => new AgendaPeriodoTrocaModulo(contexto.Contexto)
                .Consultar(new FiltroAgendaPeriodoTrocaModel { Empresa = 1, Revenda = 1, TipoPesquisa = 1, Modelo = "M1" }));

            Assert.Contains(":validaModelo", contexto.Sql[0]);
            // Reflection confirms that the parameter object has a property named validaModelo.
            // This ties the bind name in the clause to a value that is actually supplied: a
            // renamed property would still pass the SQL check above but fail here.
            Assert.NotNull(contexto.Parametros[0].GetType().GetProperty("validaModelo"));
        }

        [Fact]
        public void The_day_window_keeps_the_sale_date_rows_due_within_it()
        {
            var lista = new List<AgendaPeriodoTrocaModel>
            {
                new AgendaPeriodoTrocaModel { PeriodoTroca = 1, TipoPeriodo = "V", ProximoPeriodoTroca = DateTime.Now.AddDays(10).ToString() },
                new AgendaPeriodoTrocaModel { PeriodoTroca = 1, TipoPeriodo = "V", ProximoPeriodoTroca = DateTime.Now.AddDays(100).ToString() }
            };

            // One row is due in 10 days and the other in 100. With a window of 30, only the 10-day
            // row is expected to remain, and it must be the same instance, not a copy.
            var resto = new AgendaPeriodoTrocaModulo(ContextoGravado.Novo().Contexto).RemoveRegistros(lista, null, 30);

            Assert.Same(lista[0], Assert.Single(resto));
        }
    }
}
