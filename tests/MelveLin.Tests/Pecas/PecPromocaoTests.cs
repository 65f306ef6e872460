/*
 * Starts the web host through the shared WebApplicationFactory and reads the ASP.NET Core API
 * descriptions of the PecPromocao controller. It checks that the include and alter actions share
 * the route ending {promocao}/{usuario} and bind promocao from the path.
 */
using System.Linq;
using Microsoft.AspNetCore.Mvc.ApiExplorer;
using Microsoft.AspNetCore.Mvc.Controllers;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.AspNetCore.Mvc.Testing;
using MelveLin.Tests.Start;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace MelveLin.Tests.Pecas
{
    /// <summary>
    /// The promotion routes (Pecas/GerenciamentoEstoque/Promocao).
    /// </summary>
    [Collection(nameof(Programa))]
    public class PecPromocaoTests
    {
        /// <summary>
        /// Injected by xUnit through the Programa collection, so one host serves every test in that
        /// collection.
        /// </summary>
        private readonly WebApplicationFactory<Program> factory;

        public PecPromocaoTests(WebApplicationFactory<Program> factory)
        {
            this.factory = factory;
        }

        [Fact]
        public void Altering_an_item_takes_the_promotion_from_the_first_route_segment_as_including_does()
        {
            var acoes = factory.Services.GetRequiredService<IApiDescriptionGroupCollectionProvider>().ApiDescriptionGroups.Items.SelectMany(g => g.Items)
                .Where(a => a.ActionDescriptor is ControllerActionDescriptor d && d.ControllerName == "PecPromocao").ToList();

            foreach (var nome in new[] { "IncluirItemPromocao", "AlterarItemPromocao" })
            {
                // Single throws if the action is missing or appears more than once.
                var acao = acoes.Single(a => ((ControllerActionDescriptor)a.ActionDescriptor).ActionName == nome);
                Assert.EndsWith(nome + "/{promocao}/{usuario}", acao.RelativePath);
                // A binding source other than Path, such as body or query, would leave the route
                // segment unused.
                Assert.Equal(BindingSource.Path, acao.ParameterDescriptions.Single(p => p.Name == "promocao").Source);
            }
        }
    }
}
