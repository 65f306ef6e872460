using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using MelveLin.Application.SuportePreditivo;
using Xunit;

namespace MelveLin.Tests.SuportePreditivo
{
    /// <summary>The month windows in which the Ford bookings are counted.</summary>
    public class PreditivoAgendaFordTests
    {
        [Fact]
        public void A_booking_on_the_afternoon_of_the_last_day_counts_for_its_month()
        {
            // Made without its constructor, which only keeps the services it is given.
            var modulo = RuntimeHelpers.GetUninitializedObject(typeof(PreditivoAgendaFordModulo));
            var intervalo = typeof(PreditivoAgendaFordModulo).GetMethod("ObterIntervaloMes", BindingFlags.NonPublic | BindingFlags.Instance);

            var (inicio, fim) = ((DateTime, DateTime))intervalo.Invoke(modulo, new object[] { 2024, 9 });
            var agendamento = new DateTime(2024, 9, 30, 15, 30, 0, DateTimeKind.Utc);

            Assert.InRange(agendamento, inicio, fim);
            Assert.True(fim < new DateTime(2024, 10, 1, 0, 0, 0, DateTimeKind.Utc));
        }
    }
}
