using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.Fabrica.RENNOTIA.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Services;
using Microsoft.Extensions.Logging.Abstractions;
using Xunit;

namespace MelveLin.Tests.Services
{
    /// <summary>One cycle of the RENNOTIA MBCV sending service (RennotiaEnviaMbcvServices).</summary>
    public class RennotiaEnviaMbcvServicesTests
    {
        [Fact]
        public void A_failed_transmission_of_a_row_with_a_negative_interval_waits_the_default()
        {
            var ctx = ContextoGravado.Novo();
            // Active row without URLs: the transmission refuses it before any call to the outside.
            ctx.Respostas[typeof(List<RennotiaParametrosMbcvModel>)] = new List<RennotiaParametrosMbcvModel>
            {
                new RennotiaParametrosMbcvModel { EnvioMbcvAtivo = "S", IntervaloApi = -1 }
            };
            var servico = new RennotiaEnviaMbcvServices(NullLogger<RennotiaEnviaMbcvServices>.Instance);
            var tipo = typeof(RennotiaEnviaMbcvServices);
            ContextoGravado.NoContexto((RennotiaEnviaMbcvModulo)tipo.GetField("rennoTiaEnviaMBCVServico", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(servico), ctx.Contexto);
            ContextoGravado.NoContexto((GerMonitoramentoServicoModulo)tipo.GetField("_monitoramentoModulo", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(servico), ctx.Contexto);

            var ciclo = (Task)tipo.GetMethod("DoRennotiaEnviaMbcvServicos", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(servico, null);

            // The cycle is still waiting; a negative delay would have failed it at once.
            Assert.False(ciclo.Wait(300));
        }
    }
}
