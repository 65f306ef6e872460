/*
 * Runs workshop helper functions on a recording context that answers reads with fixed rows, and
 * reads back the SQL and parameters they build. ContextoAteChamada adds a stop at a chosen call of
 * one method, so a function can be cut off just after the query under test.
 */
using System.Collections.Generic;
using System.Dynamic;
using System.Reflection;
using MelveLin.Infra.Interfaces;
using MelveLin.Oficina.Modulo;
using Xunit;

namespace MelveLin.Tests.Oficina
{
    /// <summary>
    /// Workshop helper functions read without a database: the statements they build and the
    /// values they bind.
    /// </summary>
    public class FuncoesGeraisOficinaSqlTests
    {
        /// <summary>A recording context that stops at the given call of one method.</summary>
        public class ContextoAteChamada : ContextoGravado
        {
            /// <summary>
            /// The name of the method whose calls are counted.
            /// </summary>
            public string Metodo;
            /// <summary>
            /// Counts down with each call of Metodo, and the stop is thrown when it reaches zero.
            /// Once past zero it goes negative and never stops the run again.
            /// </summary>
            public int Vez;

            protected override object Invoke(MethodInfo metodo, object[] args)
            {
                // The base call runs first, so the call that stops is still recorded.
                var resposta = base.Invoke(metodo, args);
                if (metodo.Name == Metodo && --Vez == 0)
                    throw new Parada();
                return resposta;
            }
        }

        [Fact]
        public void A_same_kind_check_with_no_service_type_list_queries_open_orders_without_narrowing()
        {
            // DispatchProxy.Create returns an instance of a type derived from ContextoAteChamada,
            // so the cast through object gives access to its fields.
            var contexto = (ContextoAteChamada)(object)DispatchProxy.Create<IMelveLinDbContext, ContextoAteChamada>();
            // The same row answers every single-row read and every list read. Only external
            // service allows a second order of the same type, and none of the types has a service
            // type list.
            var linha = new Dictionary<string, object>
            {
                ["CHASSI"] = "9BW000", ["PLACA"] = "ABC1234",
                ["AUT_ABRIR_OS_MESMO_TIPO_EXT"] = "S", ["AUT_ABRIR_OS_MESMO_TIPO_INT"] = "N",
                ["AUT_ABRIR_OS_MESMO_TIPO_REV"] = "N", ["AUT_ABRIR_OS_MESMO_TIPO_GAR"] = "N",
                ["TIPO_SERV_AUT_MESMO_TIPO_EXT"] = null, ["TIPO_SERV_AUT_MESMO_TIPO_INT"] = null,
                ["TIPO_SERV_AUT_MESMO_TIPO_REV"] = null, ["TIPO_SERV_AUT_MESMO_TIPO_GAR"] = null,
                ["TIPO_SERVICO_OS"] = "E", ["TIPO_SERVICO"] = "1"
            };
            contexto.Respostas[typeof(IDictionary<string, object>)] = linha;
            contexto.Respostas[typeof(List<IDictionary<string, object>>)] = new List<IDictionary<string, object>> { linha };
            // The third single-row read is the query of conflicting open orders.
            contexto.Metodo = nameof(IMelveLinDbContext.ToDictionary);
            contexto.Vez = 3;
            var modulo = ContextoGravado.Modulo<FuncoesGeraisOficinaModulo>(contexto.Contexto);

            // The call is direct and not through reflection, so the stop arrives unwrapped.
            Assert.Throws<ContextoGravado.Parada>(() => modulo.BloqueioMesmoTipoServico(1, 1, 20, 3));

            var sql = contexto.Sql[^1];
            Assert.Contains("SOL.TIPO_SERVICO_OS = 'E'", sql);
            // The open order query filters by the order's service type 'E' and adds no IN list,
            // because no list was set up.
            Assert.DoesNotContain("SOL.TIPO_SERVICO IN", sql);
        }

        [Fact]
        public void A_classification_criterion_with_a_purchase_location_binds_its_company_and_dealer()
        {
            var contexto = ContextoGravado.Novo();
            var modulo = ContextoGravado.Modulo<FuncoesGeraisOficinaModulo>(contexto.Contexto);

            // The test expects the criterion "1.2" to bind company 1 and dealer 2.
            modulo.TestaParametroClassificacao(1, 5, 1, 0, 1, "", "", "1.2", ' ', "2024-06-15");

            var sql = contexto.Sql[0];
            Assert.DoesNotContain(":empresaRevenda", sql);
            Assert.Contains("FS.EMPRESA = :pEmpRev0_E0 and FS.REVENDA in (:pEmpRev0_E0R0)", sql);
            // The bound parameters are an ExpandoObject, read here by name through its dictionary
            // interface.
            var parametros = (IDictionary<string, object>)(ExpandoObject)contexto.Parametros[0];
            Assert.Equal(1, parametros["pEmpRev0_E0"]);
            Assert.Equal(2, parametros["pEmpRev0_E0R0"]);
        }

        [Fact]
        public void An_order_with_no_contact_gives_a_complete_request_filter()
        {
            var contexto = ContextoGravado.Novo();
            contexto.Respostas[typeof(IDictionary<string, object>)] = new Dictionary<string, object>
            {
                ["SERVICO_EXTERNO"] = 1, ["SERVICO_INTERNO"] = 0, ["SERVICO_REVISAO"] = 0, ["SERVICO_GARANTIA"] = 0, ["CONTATO"] = null
            };
            var modulo = ContextoGravado.Modulo<FuncoesGeraisOficinaModulo>(contexto.Contexto);

            var sql = modulo.MontaSQLSolicitacoes(1, 1, 10);

            // A null contact is written into the SQL as the literal null, so the filter stays a
            // complete expression.
            Assert.Contains("OS.CONTATO = null", sql);
        }
    }
}
