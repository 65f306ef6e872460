/*
 * Tests data layer helpers. A failing async list query surfaces as BeltaroException.
 * GerenciadorDataSet fills a DataTable from objects, one column per property. The SQL log is
 * written through a recording context that is primed with a long? reply of 40 and whose issued
 * commands are read back from Comandos.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using MelveLin.ExceptionManager;
using MelveLin.Infra;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Utils;
using Xunit;

namespace MelveLin.Tests.Framework
{
    /// <summary>
    /// Framework infrastructure: async queries that fail, report tables, the SQL log's CLOB rows
    /// and the SQL Server translation of "||".
    /// </summary>
    public class InfraConsultasLogSqlTests
    {
        [Fact]
        public async Task ObterListaAsync_reports_a_database_error_instead_of_returning_null()
        {
            // No database server runs here: the query ends in the connection error.
            using var contexto = new MelveLinDbContextBuilder().Build();

            await Assert.ThrowsAsync<BeltaroException>(() => contexto.ObterListaAsync<Linha>("SELECT NOME FROM GER_USUARIO"));
        }

        private class Linha
        {
            public string Nome { get; set; }
            public int Codigo { get; set; }
        }

        [Fact]
        public void FillDataTable_fills_an_empty_data_set()
        {
            // The table is created under the given name, with columns Nome and Codigo and one row
            // per list item.
            var dataSet = GerenciadorDataSet.FillDataTable(new DataSet(), new List<Linha> { new Linha { Nome = "ANA", Codigo = 7 } }, "Linhas");

            var linha = Assert.Single(dataSet.Tables["Linhas"].Rows.Cast<DataRow>());
            Assert.Equal("ANA", linha["Nome"]);
            Assert.Equal(7, linha["Codigo"]);
        }

        [Fact]
        public void LogaEventoUsandoMonitorSql_links_three_clob_rows_with_their_own_ids_to_the_header()
        {
            var contexto = ContextoGravado.Novo();
            contexto.Respostas[typeof(long?)] = 40L;
            var monitor = ContextoGravado.Modulo<MonitoraSQLModulo>(contexto.Contexto);

            monitor.LogaEventoUsandoMonitorSql("AMBIENTE", "EVENTO");

            var clobs = contexto.Comandos.Where(c => c.Metodo == "ExecuteCommand" && c.Sql.Contains("GER_LOG_SQL_CLOB")).Select(c => c.Parametros).ToList();
            Assert.Equal(3, clobs.Count);
            // The parameters are objects with id and idSeq properties, so they are read by
            // reflection. The clob ids run on from the primed 40 as 40, 41 and 42, while idSeq in
            // all three stays 40.
            Assert.Equal(new long?[] { 40, 41, 42 }, clobs.Select(p => (long?)p.GetType().GetProperty("id").GetValue(p)));
            Assert.All(clobs, p => Assert.Equal((long?)40, (long?)p.GetType().GetProperty("idSeq").GetValue(p)));
        }

        [Fact]
        public void CompatBanco_keeps_the_names_around_a_concatenation_without_spaces()
        {
            // Even with no spaces around ||, both column names must survive the translation whole.
            var sqlServer = "SELECT NOME||CIDADE FROM GER_USUARIO".CompatBanco("SQLSERVER");

            Assert.Contains("NOME", sqlServer);
            Assert.Contains("CIDADE", sqlServer);
            Assert.DoesNotContain("||", sqlServer);
        }
    }
}
