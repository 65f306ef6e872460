/*
 * Calls private SQL builders of the PLR API module by reflection and inspects what they produce,
 * on ContextoGravado contexts instead of a database. Modulo prepares the module on a context with
 * the Oracle flag set and injects the funcoesGerais helper on the same context; Montar builds a
 * fresh module per call and invokes a named private method with one argument. The tests check
 * balanced parentheses, the absence of Oracle-only syntax in SQL Server text, and that a delete in
 * a new credit limit load does not send its transaction as the query parameters.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using MelveLin.Application.Fabrica.Renault;
using MelveLin.DTO.Models.Fabrica.Renault;
using MelveLin.Geral;
using Xunit;

namespace MelveLin.Tests.Fabrica
{
    /// <summary>The SQL text the Renault PLR API module builds for its loads, read without a database.</summary>
    public class RenIntegracaoPlrApiSqlTests
    {
        /// <summary>
        /// Every member reached by reflection here is a non-public instance member.
        /// </summary>
        private const BindingFlags Privado = BindingFlags.NonPublic | BindingFlags.Instance;

        /// <summary>
        /// The module on a context that answers nothing; it is made without its constructor, whose
        /// modules would open the configured database.
        /// </summary>
        private static RenIntegracaoPlrApiApplicationModulo Modulo(bool oracle)
        {
            var contexto = ContextoGravado.Novo();
            // The flag selects which SQL dialect the builders are expected to write.
            contexto.Oracle = oracle;
            var modulo = ContextoGravado.Modulo<RenIntegracaoPlrApiApplicationModulo>(contexto.Contexto);
            // The field is filled by hand, on the same context, because the module is not built by
            // its constructor.
            typeof(RenIntegracaoPlrApiApplicationModulo).GetField("funcoesGerais", Privado).SetValue(modulo, new FuncoesGerais(contexto.Contexto));
            return modulo;
        }

        /// <summary>
        /// A fresh module on every call keeps the cases independent; an exception thrown inside the
        /// method arrives wrapped in a TargetInvocationException.
        /// </summary>
        private static object Montar(bool oracle, string metodo, object argumento) =>
            typeof(RenIntegracaoPlrApiApplicationModulo).GetMethod(metodo, Privado).Invoke(Modulo(oracle), new[] { argumento });

        [Fact]
        public void The_unbilled_sales_of_the_credit_limit_close_every_parenthesis()
        {
            // Every optional sum is switched on and the group limit off, so the builder appends
            // each of these clauses.
            var parametro = new MelveLin.DTO.Models.Financeiro.FinParametroModel
            {
                SomarVendasNaorealizadas = 'S', SomarVendasBalcao = 'S', SomarVendasOficina = 'S', SomarTodoAtendimento = 'S', UtilizarLimiteGrupo = 'N'
            };

            var sql = (string)Montar(true, "MontaSqlValoresNaoFaturados", parametro);

            // Counting '(' against ')' catches a clause that opens a parenthesis it never closes.
            Assert.Equal(sql.Count(c => c == '('), sql.Count(c => c == ')'));
        }

        [Theory]
        [InlineData("MontaSqlCargaInicial")]
        [InlineData("MontaSqlCargaAnalise")]
        [InlineData("MontaSqlCargaNotas")]
        public void On_SQL_Server_the_loads_use_no_Oracle_only_syntax(string metodo)
        {
            // Each load takes its own request type; the selection string and the dates fill the
            // filters its builder reads.
            object filtro = metodo switch
            {
                "MontaSqlCargaInicial" => new PlrApiCargaInicialRequest { EmpresaRevendaSelecionados = "1.1", AnoReferenciaDemanda = 2024 },
                "MontaSqlCargaAnalise" => new PlrApiCargaAnaliseRequest { EmpresaRevendaSelecionados = "1.1", DataBaseCalculoDemanda = new DateTime(2024, 5, 10) },
                _ => new PlrApiCargaNotasRequest { EmpresaRevendaSelecionados = "1.1", DataInicioCalculoDemanda = new DateTime(2024, 5, 1), DataFimCalculoDemanda = new DateTime(2024, 5, 31) },
            };

            // These builders return a tuple; item 0 is the SQL text, read through ITuple so the
            // test needs no knowledge of the other items.
            var sql = (string)((ITuple)Montar(false, metodo, filtro))[0];

            // Oracle spellings of concatenation, null replacement, maximum, month arithmetic and
            // the current date; none may appear when the Oracle flag is off.
            foreach (var oracle in new[] { "||", "NVL(", "GREATEST(", "ADD_MONTHS(", "SYSDATE" })
                Assert.DoesNotContain(oracle, sql);
        }

        [Fact]
        public void A_new_credit_limit_load_deletes_in_the_transaction_it_opened()
        {
            var contexto = ContextoGravado.Novo();
            var transacao = new MelveLin.Tests.Oficina.OfiServicosRegrasTests.TransacaoFalsa();
            // Registers this transaction object under IDbTransaction so the assertion below can
            // compare by reference.
            contexto.Respostas[typeof(System.Data.IDbTransaction)] = transacao;
            var modulo = ContextoGravado.Modulo<RenIntegracaoPlrApiApplicationModulo>(contexto.Contexto);

            // CargaInicial 'S' marks a new load, the case the test name covers.
            typeof(RenIntegracaoPlrApiApplicationModulo).GetMethod("RemoveLimiteCredito", Privado)
                .Invoke(modulo, new object[] { new PlrApiCargaLimiteCreditoRequest { Empresa = 1, Revenda = 2, CargaInicial = 'S' } });

            // The stand-in records the parameters; the transaction must not be sent as them.
            var delete = contexto.Comandos.Single(c => c.Sql.StartsWith("DELETE FROM REN_LIMITE_CREDITO"));
            // NotSame compares references, so a delete that sent the transaction object as its
            // parameters fails here.
            Assert.NotSame(transacao, delete.Parametros);
        }
    }
}
