/*
 * Reads ASP.NET Core's API explorer metadata from the shared test host to find where one action's
 * parameter is bound from, without sending a request.
 */
using System.Linq;
using MelveLin.Tests.Start;
using Microsoft.AspNetCore.Mvc.ApiExplorer;
using Microsoft.AspNetCore.Mvc.Controllers;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace MelveLin.Tests.Veiculo
{
    /// <summary>
    /// The vehicle reservation routes (Veiculos/Cadastros/ReservaVeiculos).
    /// </summary>
    [Collection(nameof(Programa))]
    public class ReservaVeiculoTests
    {
        /// <summary>
        /// The factory is shared across the Programa collection; only its service provider is used
        /// here.
        /// </summary>
        private readonly WebApplicationFactory<Program> factory;

        public ReservaVeiculoTests(WebApplicationFactory<Program> factory)
        {
            this.factory = factory;
        }

        [Fact]
        public void The_reservation_type_list_takes_the_user_from_its_route_segment()
        {
            // Single throws if the ReservaVeiculo action ListaTipoReservaUsuario has no
            // description or more than one, so a duplicated or removed route fails here.
            var acao = factory.Services.GetRequiredService<IApiDescriptionGroupCollectionProvider>().ApiDescriptionGroups.Items.SelectMany(g => g.Items)
                .Single(a => a.ActionDescriptor is ControllerActionDescriptor d && d.ControllerName == "ReservaVeiculo" && d.ActionName == "ListaTipoReservaUsuario");

            // BindingSource.Path means usuario must come from a segment of the route template, not
            // the query string or the body.
            Assert.Equal(BindingSource.Path, acao.ParameterDescriptions.Single(p => p.Name == "usuario").Source);
        }
    }
}
