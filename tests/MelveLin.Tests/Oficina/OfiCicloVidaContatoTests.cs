using System.Reflection;
using MelveLin.Application.Oficina.Modulo;
using MelveLin.Controllers.Oficina.Cadastros;
using MelveLin.DTO.Models.Oficina;
using Microsoft.AspNetCore.Mvc;
using Xunit;

namespace MelveLin.Tests.Oficina
{
    /// <summary>The service-reminder contacts (OfiCicloVidaContato): cancelling a contact and its visit.</summary>
    public class OfiCicloVidaContatoTests
    {
        [Fact]
        public void A_cancel_whose_visit_cannot_be_cancelled_leaves_the_contact_as_it_was()
        {
            var contexto = ContextoGravado.Novo();
            contexto.Respostas[typeof(int)] = 1;
            var controller = new OfiCicloVidaContatoController();
            typeof(OfiCicloVidaContatoController).GetField("modulo", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(controller, new CicloVidaModulo(contexto.Contexto));

            // The visit is linked but the request carries no company, so it cannot be cancelled.
            var resposta = controller.CancelarContato(new OfiCicloVidaContatoModel { Id = 5, Contato = 7, Revenda = 1 });

            Assert.Equal(500, Assert.IsType<ObjectResult>(resposta.Result).StatusCode);
            Assert.DoesNotContain(contexto.Sql, sql => sql.Contains("UPDATE OFI_CICLO_VIDA_CONTATO"));
        }
    }
}
