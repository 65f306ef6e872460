/*
 * Runs the kit, Simova and management report modules on plain input. Each module either gets a
 * recording context with fixed answers or is built without its constructor, and its private steps
 * are reached through reflection. The assertions read back the SQL text, the calculated values or
 * the rows a step writes into a DataTable.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using MelveLin.DTO.Models.Gerencial.Fiscal;
using MelveLin.DTO.Models.Parcerias;
using MelveLin.DTO.Requests.Geral.Compartilhado.SelKit;
using MelveLin.DTO.Results.Geral.Compartilhado.SelKit;
using MelveLin.Geral.Compartilhado.Modulo.SelKit;
using MelveLin.Gerencial.Modulos.Fiscal;
using MelveLin.Gerencial.Modulos.Oficina;
using MelveLin.Pecas.Modulos;
using Xunit;

namespace MelveLin.Tests.Gerencial
{
    /// <summary>
    /// Kits, the Simova time split and the workshop and fiscal management reports: plain input, no database server.
    /// </summary>
    public class GerencialKitsSimovaRelatoriosTests
    {
        /// <summary>
        /// When the target is a Type, this looks up a static method and invokes it with no
        /// instance; otherwise it calls the target's own method. A missing name gives a
        /// NullReferenceException, and anything the method throws comes back wrapped in
        /// TargetInvocationException.
        /// </summary>
        private static object Privado(object alvo, string metodo, params object[] args) =>
            (alvo as Type ?? alvo.GetType()).GetMethod(metodo, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static)
                .Invoke(alvo is Type ? null : alvo, args);

        [Fact]
        public void Kit_parts_load_with_only_a_request()
        {
            var contexto = ContextoGravado.Novo();
            // The context answers any read of a List<SelKitPecaResult> with this one row.
            contexto.Respostas[typeof(List<SelKitPecaResult>)] = new List<SelKitPecaResult> { new SelKitPecaResult { ItemEstoque = 10 } };

            var pecas = ContextoGravado.Modulo<SelKitPecaModulo>(contexto.Contexto).ObterSelKitPecas(new SelKitPecaRequest { Empresa = 1, Revenda = 1, Kit = 5 });

            Assert.Single(pecas);
        }

        [Fact]
        public void Package_range_from_months_alone_when_no_mileage_is_given()
        {
            var modulo = ContextoGravado.Modulo<SelKitProcurarModulo>(ContextoGravado.Novo().Contexto);

            // Twenty months with no mileage must still give a KM range, and the test expects 15001
            // to 25000, including the double space in the SQL text.
            var sql = (string)Privado(modulo, "TrataRangeKM", new SelKitProcurarRequest { Empresa = 1, Modelo = "X", PacoteMeses = 20 });

            Assert.Contains("15001 and  25000", sql);
        }

        [Fact]
        public void Simova_split_of_three_equal_shares_totals_the_given_time()
        {
            // GetUninitializedObject skips the constructor and leaves every field at its default,
            // so this works only while CalculaTempoPorcentagem does not use the module's own
            // state.
            var modulo = (SimovaModulo)RuntimeHelpers.GetUninitializedObject(typeof(SimovaModulo));
            var itens = Enumerable.Range(0, 3).Select(_ => new ServicoSimovaModel { Porcentagem = 33.33 }).ToArray();

            modulo.CalculaTempoPorcentagem(itens, 1, 100);

            // Three shares of 33.33 add up to 99.99 percent, yet the times must total exactly 100,
            // which means the rounding remainder has to land on one of the items.
            Assert.Equal(100, itens.Sum(i => i.Tempo));
        }

        [Fact]
        public void Nf_count_columns_include_the_last_month_when_its_day_is_earlier()
        {
            // The range goes from 15 January to 10 March. March still gets a column even though
            // day 10 is earlier than day 15, so January, February and March give 3 columns.
            var colunas = (List<string>)Privado(new FiscalQtdNFEmitidasModulo(), "GerarColunasMesAnoPorExtenso", new DateTime(2024, 1, 15), new DateTime(2024, 3, 10));

            Assert.Equal(3, colunas.Count);
        }

        [Fact]
        public void Nf_count_rows_fill_the_month_column()
        {
            var modulo = new FiscalQtdNFEmitidasModulo();
            // The one column for March 2024 is kept because its name is the key of the value in
            // the returned row.
            var coluna = ((List<string>)Privado(modulo, "GerarColunasMesAnoPorExtenso", new DateTime(2024, 3, 1), new DateTime(2024, 3, 31))).Single();
            var linhas = new List<LinhaFiscalQtdNFEmitidasModel> { new LinhaFiscalQtdNFEmitidasModel { Empresa = 1, Revenda = 1, Ano = 2024, Mes = 3, Quantidade = 7 } };

            var retorno = (List<RetornoFiscalQtdNFEmitidasModel>)Privado(modulo, "GeraColunasDinamicas", linhas);

            Assert.Equal(7, retorno.Single()[coluna]);
        }

        [Fact]
        public void Mechanic_ticket_counts_only_that_mechanics_orders_when_rows_interleave()
        {
            var tabela = new DataTable();
            tabela.Columns.Add("MECANICO", typeof(string));
            tabela.Columns.Add("_ORDEMLINHA", typeof(string));
            foreach (var coluna in "TIPO HORAS_FAT_ACU VLR_FAT_ACU HORAS_FAT_DIA VLR_FAT_DIA HORAS_FAT_TOT VLR_FAT_TOT VLR_HORA_FAT QTD_TOTAL VLR_PECA TICKET_MEDIO TICKET_MEDIOP".Split(' '))
                tabela.Columns.Add(coluna, typeof(float));
            // The primary key on MECANICO is what makes Rows.Find work below, and it keeps one row
            // per mechanic.
            tabela.PrimaryKey = new[] { tabela.Columns["MECANICO"] };
            var modulo = new OficinaMecanicoModulo();
            // The counter is passed by ref, so every GravaMecanico call shares it and changes it.
            double contador = 0;
            var dia = new DateTime(2024, 1, 10);
            var fim = new DateTime(2024, 1, 31);

            modulo.GravaMecanico("ANA", "N", 100, 1, 0, 1, dia, fim, tabela, ref contador);
            modulo.GravaMecanico("BIA", "N", 50, 1, 0, 3, dia, fim, tabela, ref contador);
            // ANA's two entries of 100 have BIA's entry between them. An average ticket of 100
            // means that BIA's order was not counted among ANA's.
            modulo.GravaMecanico("ANA", "N", 100, 1, 0, 1, dia, fim, tabela, ref contador);

            Assert.Equal(100f, tabela.Rows.Find("ANA")["TICKET_MEDIO"]);
        }

        [Fact]
        public void Mix_with_no_departments_configured_adds_no_department_filter()
        {
            // The null has to sit inside an object array. Passing a bare null would make the
            // params array itself null, and a one-parameter method cannot be invoked that way.
            Assert.Equal("", Privado(typeof(OficinaMixDePassagensModulo), "MontaListaDepartamentos", new object[] { null }));
        }
    }
}
