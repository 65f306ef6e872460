/*
 * Calls DadosFollowUpModulo.ValidarFiltros directly on FollowUpRequest values. It gathers every
 * problem into one newline-joined message of a 412 error instead of stopping at the first one, and
 * returns normally when the filter is valid.
 */
using System;
using MelveLin.DTO.Requests.Fabrica.Selrozo.Relatorios;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Selrozo.Modulos;
using Xunit;

namespace MelveLin.Tests.Fabrica
{
    /// <summary>The Selrozo follow-up report filter: all problems gathered into one 412.</summary>
    public class SelrozoFollowUpFiltrosTests
    {
        [Fact]
        public void All_filter_problems_come_together()
        {
            // Empresa 0, Revenda -1 and Usuario -1 are each reported. The single "1" fails the
            // dotted company.dealer list format, and a start date with no end date makes the
            // period incomplete.
            var filtros = new FollowUpRequest { Empresa = 0, Revenda = -1, Usuario = -1, EmpresaRevenda = "1", DataIni = new DateTime(2024, 3, 1) };

            var erro = Assert.ThrowsAny<BeltaroException>(() => DadosFollowUpModulo.ValidarFiltros(filtros));

            Assert.Equal(string.Join(Environment.NewLine, "Empresa não informada.", "Revenda não informada.", "Usuário não informado.",
                "Filtro de Empresa/Revenda informado [1], formato esperado [1.1,1.2,1.3]", "Período deve ser informado por completo."), erro.Message);
            Assert.Equal(412, erro.GetStatusCode());

            // Usuario 0 is not reported here, whereas -1 was above. An empty list gives the branch
            // message instead of the format message.
            filtros = new FollowUpRequest { Empresa = 1, Revenda = 1, Usuario = 0, EmpresaRevenda = "" };
            erro = Assert.ThrowsAny<BeltaroException>(() => DadosFollowUpModulo.ValidarFiltros(filtros));
            Assert.Equal("Ao menos uma filial deve ser selecionada." + Environment.NewLine + "Período deve ser informado por completo.", erro.Message);
        }

        [Fact]
        public void The_period_order_compares_days_not_times()
        {
            var filtros = new FollowUpRequest
            {
                Empresa = 1, Revenda = 1, Usuario = 0, EmpresaRevenda = "1.1,1.2",
                DataIni = new DateTime(2024, 5, 10, 18, 0, 0), DataFim = new DateTime(2024, 5, 10, 8, 0, 0)
            };
            DadosFollowUpModulo.ValidarFiltros(filtros);   // same day: valid

            // An end one minute before midnight on the previous day is refused, while an end ten
            // hours earlier on the same day passed.
            filtros.DataFim = new DateTime(2024, 5, 9, 23, 59, 0);
            var erro = Assert.ThrowsAny<BeltaroException>(() => DadosFollowUpModulo.ValidarFiltros(filtros));
            Assert.Equal("Data final de Abertura da Ficha não pode ser menor que a data inicial.", erro.Message);
        }
    }
}
