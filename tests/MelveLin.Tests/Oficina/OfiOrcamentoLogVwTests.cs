using System.Linq;
using MelveLin.Infra.Interfaces;
using MelveLin.Oficina.Modulo;
using Xunit;

namespace MelveLin.Tests.Oficina
{
    /// <summary>
    /// Workshop quote and order log rules: a service value that could not be
    /// checked against the approved quote is refused, and the VW send log of an order is read
    /// with its keys bound and each service name as its own IN item.
    /// </summary>
    public class OfiOrcamentoLogVwTests
    {
        [Fact]
        public void Service_value_is_refused_when_the_approved_amounts_cannot_be_read()
        {
            var contexto = ContextoGravado.Novo();
            contexto.PararEm = nameof(IMelveLinDbContext.ExecuteScalar);

            var modulo = ContextoGravado.Modulo<OfiOrcamentoModulo>(contexto.Contexto);

            // The first read of the approved labour amount fails, so nothing was checked.
            Assert.False(modulo.ValServicoDentroAprov(1, 1, 5, 1, 0, 0, 100m));
        }

        [Fact]
        public void VW_send_log_binds_the_order_keys_and_lists_each_service_on_its_own()
        {
            var contexto = ContextoGravado.Novo();
            contexto.Respostas[typeof(string)] = "123";

            ContextoGravado.Modulo<OfiOrdemServicoModulo>(contexto.Contexto).ObterIntegracaoVWElsaProReserveEtka(1, 1, 45, 7);

            var (_, sql, parametros) = contexto.Comandos.Last();
            Assert.Equal("DN123C7X", Valor(parametros, "filtro1"));
            Assert.Equal("DN123C45E", Valor(parametros, "filtro2"));
            Assert.Equal("DN123C45", Valor(parametros, "filtro5"));
            Assert.Contains("'WorkshopOrder','FishInfoBox -> SubscriptionData'", sql);
        }

        private static object Valor(object parametros, string nome) => parametros.GetType().GetProperty(nome)?.GetValue(parametros);
    }
}
