using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MelveLin.Application.Fabrica.RENNOTIA.Modulos;
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.Infra.Interfaces;
using Xunit;

namespace MelveLin.Tests.Fabrica
{
    /// <summary>Resending an XENTRY process in error (situation E) writes the alternative queue row of its job.</summary>
    public class IntegracaoXentryReenvioTests
    {
        [Fact]
        public void Resending_a_service_order_queues_the_row_with_its_order_number()
        {
            var contexto = DispatchProxy.Create<IMelveLinDbContext, ComandosSql>();
            var modulo = new IntegracaoXentryModulo(contexto);

            // The grid refresh after the insert reads the parameters through a context of its own,
            // so only the insert sent through this context is looked at.
            Record.Exception(() => modulo.ReenviaTipoJobDois(new ReenviaXEntryRequest
            {
                Empresa = 1, Revenda = 2, Contato = 300, TipoJob = 2, NroOs = 4567, NroOrcamento = 89,
                OperacaoXEntry = "1", SituacaoXEntry = 'E'
            }));

            var insert = ((ComandosSql)(object)contexto).Comandos.Single(c => c.Sql.Contains("INSERT INTO RENNOTIA_PROCESSO_XENTRY"));
            Assert.Contains(":nroOs", insert.Sql);
            Assert.Equal(4567, Valor(insert.Parametros, "NroOs"));
            Assert.Null(Valor(insert.Parametros, "NroOrcamento"));
        }

        private static object Valor(object parametros, string nome) => parametros.GetType().GetProperty(nome).GetValue(parametros);

        /// <summary>
        /// Keeps each command the module sends and answers an empty row (a service order with no
        /// billed request) or the type's default.
        /// </summary>
        public class ComandosSql : DispatchProxy
        {
            public List<(string Sql, object Parametros)> Comandos = new List<(string Sql, object Parametros)>();

            protected override object Invoke(MethodInfo metodo, object[] args)
            {
                if (args.Length > 1 && args[0] is string sql)
                {
                    Comandos.Add((sql, args[1]));
                }

                var tipo = metodo.ReturnType;
                if (tipo.IsValueType) return Activator.CreateInstance(tipo);
                if (tipo.IsClass && tipo != typeof(string) && tipo.GetConstructor(Type.EmptyTypes) != null) return Activator.CreateInstance(tipo);
                return null;
            }
        }
    }
}
