using System.Linq;
using MelveLin.Application.Fabrica.RENNOTIA.Modulos;
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using Xunit;

namespace MelveLin.Tests.Fabrica
{
    /// <summary>Resending an XENTRY process in error (situation E) writes the alternative queue row of its job; switching control logs the process.</summary>
    public class IntegracaoXentryReenvioTests
    {
        [Fact]
        public void Resending_a_service_order_queues_the_row_with_its_order_number()
        {
            // An empty row answers the order lookup: a service order with no billed request.
            var contexto = ContextoGravado.Novo();
            contexto.ObjetosVazios = true;
            var modulo = new IntegracaoXentryModulo(contexto.Contexto);

            // The grid refresh after the insert reads the parameters through a context of its own,
            // so only the insert sent through this context is looked at.
            Record.Exception(() => modulo.ReenviaTipoJobDois(new ReenviaXEntryRequest
            {
                Empresa = 1, Revenda = 2, Contato = 300, TipoJob = 2, NroOs = 4567, NroOrcamento = 89,
                OperacaoXEntry = "1", SituacaoXEntry = 'E'
            }));

            var insert = contexto.Comandos.Single(c => c.Sql.Contains("INSERT INTO RENNOTIA_PROCESSO_XENTRY"));
            Assert.Contains(":nroOs", insert.Sql);
            Assert.Equal(4567, Valor(insert.Parametros, "NroOs"));
            Assert.Null(Valor(insert.Parametros, "NroOrcamento"));
        }

        [Fact]
        public void Switching_control_of_an_estimate_logs_the_estimate_contact()
        {
            // The estimate is under the DMS ('D') and its contact is 77; the call names no contact.
            var contexto = ContextoGravado.Novo();
            contexto.Respostas[typeof(string)] = "D";
            contexto.Respostas[typeof(long?)] = 77L;
            var modulo = new IntegracaoXentryModulo(contexto.Contexto);

            Record.Exception(() => modulo.AlteraControleXentry(1, 2, 1, null, 89, null));

            var insert = contexto.Comandos.Single(c => c.Sql.Contains("INSERT INTO RENNOTIA_PROCESSO_XENTRY"));
            Assert.Equal(77L, Valor(insert.Parametros, "Contato"));
        }

        private static object Valor(object parametros, string nome) => parametros.GetType().GetProperty(nome).GetValue(parametros);
    }
}
