/*
 * Checks that when the delete of a customer segment fails, the controller answers 400, the
 * segment's fleet-type links had already been deleted, and the call sequence ends in a rollback.
 * The proxy subclass below records every method name and throws on the delete of the segment row
 * itself. The module, its private FuncoesGerais helper and the controller all work over that one
 * proxy.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using MelveLin.Controllers.Oficina.Cadastros;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Oficina.Modulo;
using Microsoft.AspNetCore.Mvc;
using Xunit;

namespace MelveLin.Tests.Oficina
{
    /// <summary>The customer segments (Oficina/Cadastros/OfiSeguimento) and their fleet-type links.</summary>
    public class OfiSeguimentoTests
    {
        /// <summary>Lists every call by name and fails the delete of the segment itself, as a reference to it would.</summary>
        public class ContextoSegmentoReferenciado : ContextoGravado
        {
            /// <summary>
            /// Method names in call order; the test reads the last entry to see how the sequence
            /// ended.
            /// </summary>
            public List<string> Metodos = new List<string>();

            protected override object Invoke(MethodInfo metodo, object[] args)
            {
                // Recorded before the throw, so the failing delete's call is listed too.
                Metodos.Add(metodo.Name);
                // The prefix "delete from OFI_SEGUIMENTO where" does not match "delete from
                // OFI_SEGUIMENTO_TIPO_FROTA ...", because an underscore follows SEGUIMENTO there,
                // so the link delete goes through and is recorded.
                if (args.Length > 0 && args[0] is string sql && sql.StartsWith("delete from OFI_SEGUIMENTO where"))
                    throw new InvalidOperationException("registro filho localizado");
                return base.Invoke(metodo, args);
            }
        }

        [Fact]
        public void A_segment_whose_delete_fails_gets_its_fleet_type_links_back()
        {
            // DispatchProxy.Create returns the interface type; casting through object reaches the
            // subclass so its fields can be used.
            var contexto = (ContextoSegmentoReferenciado)(object)DispatchProxy.Create<IMelveLinDbContext, ContextoSegmentoReferenciado>();
            contexto.Respostas[typeof(int)] = 1;
            var modulo = ContextoGravado.NoContexto(new OfiSeguimentoModulo(), contexto.Contexto);
            // The helper is taken from the module's private field and given the same context, so
            // its calls also reach the proxy.
            var funcoesGerais = typeof(OfiSeguimentoModulo).GetField("_funcoesGerais", BindingFlags.NonPublic | BindingFlags.Instance);
            ContextoGravado.NoContexto((FuncoesGerais)funcoesGerais.GetValue(modulo), contexto.Contexto);
            var controller = new OfiSeguimentoController();
            typeof(OfiSeguimentoController).GetField("modulo", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(controller, modulo);

            var resposta = controller.DeleteSeguimento(3);

            Assert.Equal(400, Assert.IsType<ObjectResult>(resposta).StatusCode);
            Assert.Contains(contexto.Sql, sql => sql.Contains("delete from OFI_SEGUIMENTO_TIPO_FROTA"));
            // The last recorded call must be RollbackTransaction, which undoes the link delete
            // made earlier in the transaction.
            Assert.Equal(nameof(IMelveLinDbContext.RollbackTransaction), contexto.Metodos[contexto.Metodos.Count - 1]);
        }
    }
}
