using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Requests.CRM;
using MelveLin.DTO.Results.CRM;
using Xunit;

namespace MelveLin.Tests.CRM
{
    /// <summary>
    /// The justified blocked appointments a manager unblocks: dates in order, each reason with its own appointments.
    /// </summary>
    public class CacAgendaBloqueioVendedorTests
    {
        [Fact]
        public void Justified_dates_are_in_date_order_and_each_reason_lists_only_its_own_appointments()
        {
            var contexto = ContextoGravado.Novo();
            contexto.Respostas[typeof(ToyBloqueioAgendaModel)] = new ToyBloqueioAgendaModel { BloqueiaAgenda = "S", DtaBloqueioAgenda = new DateTime(2024, 2, 1) };
            contexto.Respostas[typeof(List<CacAgendaBloqueioVendedorModulo.ObterAgendasBloqueadasModel>)] = AgendasBloqueadas();
            var request = new ObterAgendasJustificadasRequest { Empresa = 1, Revenda = 1, Usuario = -1 };

            ConfereDatasPorMotivo(() => ContextoGravado.Modulo<CacAgendaBloqueioVendedorModulo>(contexto.Contexto).ObterAgendasJustificadas(request));
        }

        /// <summary>
        /// One salesperson's blocked appointments, out of date order: two reasons on 05/03, one on 20/02.
        /// The Selrozo unblocking report groups the same rows.
        /// </summary>
        internal static List<CacAgendaBloqueioVendedorModulo.ObterAgendasBloqueadasModel> AgendasBloqueadas() => new()
        {
            new() { UsuarioVendedor = 7, NomeVendedor = "ANA", Data = "05/03/2024", Hora = "09:00", MotivoBloqueio = 1, DescricaoMotivo = "FERIAS", Ficha = 11 },
            new() { UsuarioVendedor = 7, NomeVendedor = "ANA", Data = "05/03/2024", Hora = "10:00", MotivoBloqueio = 2, DescricaoMotivo = "CURSO", Ficha = 12 },
            new() { UsuarioVendedor = 7, NomeVendedor = "ANA", Data = "20/02/2024", Hora = "08:00", MotivoBloqueio = 1, DescricaoMotivo = "FERIAS", Ficha = 13 }
        };

        /// <summary>
        /// Groups AgendasBloqueadas in the culture Startup sets and checks the one user's dates: in date
        /// order, each reason with only its own appointments.
        /// </summary>
        internal static void ConfereDatasPorMotivo(Func<IEnumerable<ObterAgendasJustificadasResult>> agrupar)
        {
            var cultura = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("pt-BR");   // the culture Startup sets
            try
            {
                var datas = Assert.Single(agrupar()).Datas;

                Assert.Equal(new[] { new DateTime(2024, 2, 20), new DateTime(2024, 3, 5), new DateTime(2024, 3, 5) }, datas.Select(d => d.DataAgenda));
                Assert.Equal(new long[] { 13 }, datas[0].Agendas.Select(a => a.Ficha));
                Assert.All(datas.Skip(1), d => Assert.Equal(d.MotivoBloqueio == 1 ? 11 : 12, Assert.Single(d.Agendas).Ficha));
            }
            finally
            {
                CultureInfo.CurrentCulture = cultura;
            }
        }
    }
}
