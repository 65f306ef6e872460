/*
 * Runs Scania BI report modules, the checklist header query and the WHI batch modules against a
 * context that records their SQL, commands and bound parameters, and inspects those records rather
 * than any result rows. SqlOracle switches the context to Oracle with ListasVazias set, calls one
 * report by name and joins everything it recorded, and the two theories scan that text with
 * regular expressions. The WHI tests put typed answers in Respostas so that the modules get past
 * their reads and reach the update they issue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.Fabrica.Ixrano.Modulos;
using Xunit;

namespace MelveLin.Tests.Scania
{
    /// <summary>The BI reports on Oracle, the WHI batches and the electronic checklist header.</summary>
    public class ScaRelBiOracleWhiTests
    {
        private static ScaRelBiRequest Filtro() => new ScaRelBiRequest { Empresa = 1, Revenda = 1, DtaInicio = new DateTime(2024, 3, 1), DtaFim = new DateTime(2024, 3, 31) };

        /// <summary>The SQL that the report sends to an Oracle database.</summary>
        private static string SqlOracle(string relatorio)
        {
            var contexto = ContextoGravado.Novo();
            contexto.Oracle = true;
            contexto.ListasVazias = true;
            var db = contexto.Contexto;
            // A name that matches no case records no SQL, so the empty text returned would let
            // every DoesNotMatch assert pass.
            switch (relatorio)
            {
                case "AgeServicos": ContextoGravado.Modulo<ScaRelBiAgeServicosModulo>(db).ObterDadosRelBiAgeServicos(Filtro()); break;
                case "CheckList": ContextoGravado.Modulo<ScaRelBiCheckListModulo>(db).ObterDadosRelBiCheckList(Filtro()); break;
                case "FatClientes": ContextoGravado.Modulo<ScaRelBiFatClientesModulo>(db).ObterDadosRelBiFatClientes(new ScaRelBiFatClientesRequest { Empresa = 1, Revenda = 1, DtaInicio = new DateTime(2024, 3, 1), DtaFim = new DateTime(2024, 3, 31) }); break;
                case "FatOficina": ContextoGravado.Modulo<ScaRelBiFatOficinaModulo>(db).ObterDadosRelBiFatOficina(Filtro()); break;
                case "FluxoOficina": ContextoGravado.Modulo<ScaRelBiFluxoOficinaModulo>(db).ObterDadosRelBiFluxoOficina(new ScaRelBiFluxoOficinaRequest { Empresa = 1, Revenda = 1, DtaInicio = new DateTime(2024, 3, 1), DtaFim = new DateTime(2024, 3, 31) }); break;
                case "Interrupcoes": ContextoGravado.Modulo<ScaRelBiInterrupcoesModulo>(db).ObterDadosRelBiInterrupcoes(Filtro()); break;
                case "Rentabilidade": ContextoGravado.Modulo<ScaRelBiRentabilidadeModulo>(db).ObterDadosRelBiRentabilidade(Filtro()); break;
                case "ServicePack": ContextoGravado.Modulo<ScaRelBiServicePackModulo>(db).ObterDadosRelBiServicePack(Filtro()); break;
                case "VendasPerdidas": ContextoGravado.Modulo<ScaRelBiVendasPerdidasModulo>(db).ObterListaObterDadosRelatorioVendasPerdidas(Filtro()); break;
            }
            return string.Join("\n", contexto.Sql);
        }

        [Theory]
        [InlineData("CheckList")]
        [InlineData("FatClientes")]
        [InlineData("FatOficina")]
        [InlineData("Interrupcoes")]
        [InlineData("Rentabilidade")]
        [InlineData("ServicePack")]
        public void On_Oracle_a_date_turned_into_text_is_not_read_back_without_a_mask(string relatorio)
        {
            // The pattern matches a to_date whose only argument is a to_char call with no
            // parentheses inside it. For example, to_date(to_char(d.DATA, 'DD/MM/YYYY')) matches,
            // but the same call with a mask as the second argument of to_date does not, and
            // neither does a to_char whose argument holds nested parentheses.
            Assert.DoesNotMatch(new Regex(@"to_date\(\s*to_char\([^()]*\)\s*\)", RegexOptions.IgnoreCase), SqlOracle(relatorio));
        }

        /// <summary>
        /// The report list differs from the theory above: AgeServicos, FluxoOficina and
        /// VendasPerdidas are scanned only here, while Interrupcoes and ServicePack are scanned
        /// only there.
        /// </summary>
        [Theory]
        [InlineData("AgeServicos")]
        [InlineData("CheckList")]
        [InlineData("FatClientes")]
        [InlineData("FatOficina")]
        [InlineData("FluxoOficina")]
        [InlineData("Rentabilidade")]
        [InlineData("VendasPerdidas")]
        public void On_Oracle_the_vehicle_sale_is_not_tested_against_the_empty_string(string relatorio)
        {
            // Oracle stores '' as null, so "<> ''" is never true and every customer is 'Passagem'.
            Assert.DoesNotMatch(new Regex(@"<>\s*''"), SqlOracle(relatorio));
        }

        [Fact]
        public void On_Oracle_the_checklist_header_joins_text_with_pipes_and_closes_what_it_opens()
        {
            var contexto = ContextoGravado.Novo();
            contexto.Oracle = true;

            ContextoGravado.Modulo<ScaChecklistEletronicoModulo>(contexto.Contexto).BuscarIdentificacaoChecklist(1, 1, 10);

            var sql = contexto.Sql[0];
            Assert.Contains("'%' || vf.TIPO_FAMILIA || '%'", sql);
            // Equal counts of '(' and ')' catch a statement that opens more parentheses than it
            // closes, or the reverse. The check does not look at nesting, and it also counts
            // parentheses inside string literals.
            Assert.Equal(sql.Count(c => c == '('), sql.Count(c => c == ')'));
        }

        [Fact]
        public void Batching_the_pending_orders_saves_each_order_batch_number()
        {
            var contexto = ContextoGravado.Novo();
            // Respostas is keyed by result type: a query for List<ScaOSSelecionadaResult> gets
            // order 10, and one for List<ScaServicoWHIFiltroTransitoOSResult> gets sequence 7,
            // which the update must target.
            contexto.Respostas[typeof(List<ScaOSSelecionadaResult>)] = new List<ScaOSSelecionadaResult> { new ScaOSSelecionadaResult { NumeroOs = 10, DataHora = new DateTime(2024, 3, 5) } };
            contexto.Respostas[typeof(List<ScaServicoWHIFiltroTransitoOSResult>)] = new List<ScaServicoWHIFiltroTransitoOSResult> { new ScaServicoWHIFiltroTransitoOSResult { Sequencia = 7 } };
            var modulo = ContextoGravado.Modulo<ScaSelecionarOsModulo>(contexto.Contexto);
            // Sets the private ModuloOsTransito field by reflection to a module built on the same
            // context, so its commands also land in contexto.Comandos. If the field is renamed,
            // GetField returns null and this line throws.
            typeof(ScaSelecionarOsModulo).GetField("ModuloOsTransito", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(modulo, ContextoGravado.Modulo<ScaOsTransitoWhiModulo>(contexto.Contexto));

            var lote = modulo.LotearOSs(false).Single().NumeroLote;

            var update = contexto.Comandos.Last();
            Assert.Equal("Execute", update.Metodo);
            Assert.Contains($"SET NUMERO_LOTE = {lote} WHERE SEQUENCIA = 7", update.Sql);
        }

        [Fact]
        public void Updating_the_sent_batches_binds_each_batch_number()
        {
            var contexto = ContextoGravado.Novo();

            ContextoGravado.Modulo<ScaWHIAtualizarRegistrosModulo>(contexto.Contexto).AtualizarRegistros(new List<string> { "202403051", "202403052" });

            // The batch list must be bound as one parameter named Lotes, in the given order. Lotes
            // is read by reflection because the test names no type for the parameter object, and a
            // renamed property makes GetValue throw on the null from GetProperty.
            var lotes = contexto.Parametros[0].GetType().GetProperty("Lotes").GetValue(contexto.Parametros[0]);
            Assert.Equal(new[] { "202403051", "202403052" }, Assert.IsAssignableFrom<IEnumerable<string>>(lotes));
        }

        [Fact]
        public void A_failed_update_of_the_batch_status_reaches_the_caller()
        {
            var contexto = ContextoGravado.Novo();
            // Every query that answers Task<int> gets an already faulted task. ReportarFalha is
            // called synchronously, so that exception must come out of the call itself for
            // Assert.Throws to see it.
            contexto.Respostas[typeof(Task<int>)] = Task.FromException<int>(new InvalidOperationException("sem banco"));

            Assert.Throws<InvalidOperationException>(() => ContextoGravado.Modulo<ScaWhiFalhaReportModulo>(contexto.Contexto).ReportarFalha(new Exception("WHI"), "202403051"));
        }
    }
}
