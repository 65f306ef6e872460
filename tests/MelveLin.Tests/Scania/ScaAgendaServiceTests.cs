using System;
using MelveLin.Application.Fabrica.Scania.Services;
using Xunit;

namespace MelveLin.Tests.Scania
{
    /// <summary>The Scania Cores file-exchange job run by the scheduler (ScaAgendaService.ExecutaCoresENTRADA).</summary>
    public class ScaAgendaServiceTests
    {
        [Fact]
        public void A_job_of_another_menu_fails_with_its_own_error_not_a_null_reference()
        {
            // The menu is refused before the dealer parameters are read, so the error log in the
            // catch runs with no parameter record.
            var ex = Record.Exception(() => new ScaAgendaService().ExecutaCoresENTRADA(1, 1));

            Assert.NotNull(ex);
            Assert.IsNotType<NullReferenceException>(ex);
        }
    }
}
