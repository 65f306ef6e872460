/*
 * Exercises utilities and data modules in isolation. Pure helpers are called directly, while
 * modules are built on ContextoGravado, which records every SQL text and parameter object instead
 * of reaching a database and returns canned answers keyed by result type. Each module test then
 * asserts on the recorded statement or on the exception raised. AgendaEntrega runs one delivery
 * agenda query and returns its single recorded command for the filter tests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Requests.Veiculo.Atendimento.Agendamento;
using MelveLin.ExceptionManager;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Extensions;
using MelveLin.Utils.FENLEMEXComponentes;
using MelveLin.Utils.Geral;
using MelveLin.Utils.Model;
using MelveLin.Veiculo.Modulo;
using Xunit;

namespace MelveLin.Tests.Framework
{
    /// <summary>
    /// Utilities and the vehicle delivery agenda: month subtraction from the end of
    /// February, CPF with a letter, array conversion of text, paging an empty list, brand
    /// condition of an unmapped brand, bool/enum values in SQL, the project user restriction,
    /// the multi-company flag of a branch without parameters and the delivery agenda filters.
    /// </summary>
    public class UtilsAgendaEntregaTests
    {
        /// <summary>
        /// Row type with one text property, used as the paged list element and as the object
        /// SubArray reads by property name.
        /// </summary>
        public class Item
        {
            public string Valor { get; set; }
        }

        /// <summary>
        /// Explicit values let the SQL formatter's output be checked against the number instead of
        /// the name.
        /// </summary>
        public enum Situacao
        {
            Aberta = 1,
            Fechada = 2
        }

        [Fact]
        public void Subtracting_a_month_from_the_last_day_of_february_gives_the_last_day_of_january()
        {
            // In a non-leap year the last day of February is month end, so it maps to the last day
            // of January, not the 28th. In a leap year the 28th is not month end and keeps its
            // day.
            Assert.Equal(new DateTime(2025, 1, 31), new DateTime(2025, 2, 28).SomaMes(-1));
            Assert.Equal(new DateTime(2024, 1, 28), new DateTime(2024, 2, 28).SomaMes(-1));
        }

        [Fact]
        public void Cpf_with_a_letter_among_the_first_digits_is_invalid()
        {
            Assert.False(CpfCnpjUtils.IsCpf("5299A224725"));
        }

        [Fact]
        public void Non_numeric_text_converted_to_numbers_becomes_the_default_value()
        {
            var itens = new object[] { new Item { Valor = "7" }, new Item { Valor = "abc" } };

            // The unparsable "abc" becomes default(int), 0, instead of throwing, and element order
            // follows the input.
            Assert.Equal(new[] { 7, 0 }, itens.SubArray<int>("Valor"));
        }

        [Fact]
        public void Paging_an_empty_list_with_zero_items_per_page_returns_an_empty_page()
        {
            // Zero items per page must not throw on an empty list, and Registros must come back
            // non-null and empty.
            var resultado = ListaPaginacao.PaginarLista(new List<Item>(), new SQLPaginacaoRequest<Item, Item> { Pagina = 1, ItensPorPagina = 0 });

            Assert.Empty(resultado.Registros);
        }

        [Fact]
        public void Brand_condition_of_an_unmapped_brand_keeps_the_brand()
        {
            Assert.Equal("A.MARCA = 'TOYO'", FuncoesGeraisUtils.MontaCondicaoMarca("TOYO", "A"));
        }

        [Fact]
        public void Bool_and_enum_values_are_written_into_sql_as_numbers_and_read_back()
        {
            // GetUninitializedObject builds a Conexao without running its constructor, so no
            // connection is opened; the test relies on these methods not needing constructor-set
            // state.
            var conexao = (Conexao)RuntimeHelpers.GetUninitializedObject(typeof(Conexao));

            Assert.Equal("1", conexao.ObterValorFormatado(true));
            Assert.Equal("2", conexao.ObterValorFormatado(Situacao.Fechada));
            // A decimal 1, as a numeric column comes back, mapped to bool? reads as true.
            conexao.MapeiaTipoParaGet((object)1m, typeof(bool?), out var lido);
            Assert.Equal(true, lido);
        }

        [Fact]
        public void Project_validation_reads_the_users_the_project_is_restricted_to()
        {
            var contexto = ContextoGravado.Novo();
            var modulo = ContextoGravado.Modulo<GerProjetosModulo>(contexto.Contexto);

            modulo.RetornaGerProjeto("P001");

            Assert.Contains("USUARIO Usuario", contexto.Sql.Single());
        }

        [Fact]
        public void Branch_without_vehicle_parameters_is_treated_as_not_multi_company()
        {
            var contexto = ContextoGravado.Novo();
            var modulo = ContextoGravado.Modulo<SelRegistroAgendaEntregaVeiculosHorarioPrevisaoEntrega>(contexto.Contexto);

            var erro = Assert.Throws<BeltaroException>(() => modulo.SelRegistroHorarioPrevisaoEntrega(
                new SelRegistroAgendaEntregaVeiculosHorarioPrevisaoEntrega { Empresa = 1, Revenda = 1, UsuarioVendedor = 5, PrevisaoEntrega = new DateTime(2025, 3, 3) }));

            // With no canned parameter row for the branch, the module must raise the numbered
            // error 2031.
            Assert.Contains("[Erro 2031]", erro.Message);
        }

        private static (string Sql, object Parametros) AgendaEntrega(VeiAgendaEntregaRequest request)
        {
            var contexto = ContextoGravado.Novo();
            // The query awaits a Task of the model list, so the canned answer is keyed by that
            // Task type.
            contexto.Respostas[typeof(Task<List<VeiAgendaEntregaModel>>)] = Task.FromResult(new List<VeiAgendaEntregaModel>());
            var modulo = ContextoGravado.Modulo<VeiAgendaEntregaModulo>(contexto.Contexto);

            modulo.ObterVeiAgendaEntrega(request).GetAwaiter().GetResult();

            // Single() fails the test unless the filters produce exactly one command.
            return contexto.Comandos.Select(c => (c.Sql, c.Parametros)).Single();
        }

        [Fact]
        public void Delivery_agenda_seller_filter_joins_the_proposal_and_binds_the_sellers()
        {
            var (sql, parametros) = AgendaEntrega(new VeiAgendaEntregaRequest { Empresa = 1, Revenda = 1, Vendedor = new List<int?> { 3, 4 } });

            // Adding the proposal join for the seller filter must not leave a dangling and after
            // ON. The seller list must be bound as a parameter, not inlined.
            Assert.DoesNotContain("ON and", sql);
            Assert.Contains("PRO.VENDEDOR in  @edtVendedor", sql);
            Assert.Equal(new List<int?> { 3, 4 }, parametros.GetType().GetProperty("edtVendedor")?.GetValue(parametros));
        }

        [Fact]
        public void Delivery_agenda_department_filter_alone_joins_the_proposal_and_binds_the_departments()
        {
            var (sql, parametros) = AgendaEntrega(new VeiAgendaEntregaRequest { Empresa = 1, Revenda = 1, Departamento = new List<int> { 7 } });

            // The proposal join must be added even though only the department filter asked for it.
            Assert.Contains("INNER JOIN VEI_PROPOSTA PRO", sql);
            Assert.Contains("CAC.DEPARTAMENTO in  @departamento", sql);
            Assert.NotNull(parametros.GetType().GetProperty("departamento")?.GetValue(parametros));
        }
    }
}
