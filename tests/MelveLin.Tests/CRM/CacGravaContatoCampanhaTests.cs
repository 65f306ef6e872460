/*
 * Checks that saving a campaign contact keeps its date when the salesperson is under the contact
 * limit. The module is made without its constructor, so the private collaborators the step uses
 * are set by reflection before the private method is called.
 */
using System;
using System.Reflection;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral;
using Xunit;

namespace MelveLin.Tests.CRM
{
    /// <summary>
    /// Saving a campaign contact: the date the vendor's contact limit leaves it on.
    /// </summary>
    public class CacGravaContatoCampanhaTests
    {
        /// <summary>
        /// Flags for reaching the module's private instance fields and methods.
        /// </summary>
        const BindingFlags Privado = BindingFlags.NonPublic | BindingFlags.Instance;

        [Fact]
        public void A_starting_day_below_the_vendors_limit_keeps_the_contact()
        {
            var contexto = ContextoGravado.Novo();
            // The answered client carries NroContatos = 3. Every int answer is 1, below that
            // limit, and every DateTime answer is 18/12/2026.
            contexto.Respostas[typeof(FatClienteModel)] = new FatClienteModel { Usuario = 7, NroContatos = 3 };
            contexto.Respostas[typeof(int)] = 1;
            contexto.Respostas[typeof(DateTime)] = new DateTime(2026, 12, 18);
            var inicio = new DateTime(2026, 12, 17);
            var contato = new CacContatoCampanhaModel { DataContato = inicio };
            var modulo = ContextoGravado.Modulo<CacGravaContatoCampanhaModulo>(contexto.Contexto);
            // These fields would otherwise stay null, since ContextoGravado.Modulo skips the
            // constructor. Each collaborator gets the recording context.
            typeof(CacGravaContatoCampanhaModulo).GetField("fatVendedorModulo", Privado).SetValue(modulo, new FatVendedorModulo(contexto.Contexto));
            typeof(CacGravaContatoCampanhaModulo).GetField("cacContatoModulo", Privado).SetValue(modulo, new CacContatoModulo(contexto.Contexto));
            typeof(CacGravaContatoCampanhaModulo).GetField("_gerCalendario", Privado).SetValue(modulo, ContextoGravado.Modulo<GerCalendario>(contexto.Contexto));
            typeof(CacGravaContatoCampanhaModulo).GetField("_cacContatoCampanhaModel", Privado).SetValue(modulo, contato);

            typeof(CacGravaContatoCampanhaModulo).GetMethod("PeencherValoresNroContato", Privado).Invoke(modulo, new object[] { new GravaContatoCampanhaModel(1, 2, 3, 4) });

            // The date stays on the 17th. It is not moved to the 18th that a DateTime-returning
            // call would answer.
            Assert.Equal(inicio, contato.DataContato);
        }
    }
}
