/*
 * Each test gets the module and its ContextoGravado from Modulo, runs one report method and
 * inspects what was recorded: the bind names in a drill-down's last statement, a total summed from
 * canned text answers, or the literal IN list a count query builds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using MelveLin.DTO.Models.DealerQualification;
using MelveLin.Modulos.DealerQualification;
using Xunit;

namespace MelveLin.Tests.DealerQualification
{
    /// <summary>
    /// The dealer qualification report (IndicadorPontoFocal routes): the SQL and the parameters its module sends,
    /// read through a context that keeps them and answers what each case sets.
    /// </summary>
    public class IndicadoresPontoFocalTests
    {
        /// <summary>The module on a recording context: a list of text answers linhas, any other answer is empty.</summary>
        private static (IndicadoresPontoFocalModulo, ContextoGravado) Modulo(params string[] linhas)
        {
            var comandos = ContextoGravado.Novo();
            // Answers for types without a canned reply come back empty, so the methods run through
            // without real rows.
            comandos.ObjetosVazios = true;
            comandos.Respostas[typeof(List<string>)] = linhas.ToList();
            // The module is built with its parameterless constructor and then attached to the
            // recording context; the pair is returned so that tests can read the recorded
            // commands.
            return (ContextoGravado.NoContexto(new IndicadoresPontoFocalModulo(), comandos.Contexto), comandos);
        }

        /// <summary>
        /// One shared March 2024 request; Seguro and Despachante are comma lists of return types.
        /// </summary>
        private static readonly ExecutaProcessoRequest Pedido = new ExecutaProcessoRequest
        {
            Empresa = 1, Revenda = 2, DataInicio = new DateTime(2024, 3, 1), DataFim = new DateTime(2024, 3, 31), Seguro = "1,3", Despachante = "2,4"
        };

        [Theory]
        [InlineData("1.3")]
        [InlineData("3.1")]
        [InlineData("5.1")]
        [InlineData("5.2")]
        [InlineData("5.3")]
        public void Each_drill_down_binds_every_parameter_its_SQL_names(string indice)
        {
            var (modulo, comandos) = Modulo();

            switch (indice)
            {
                case "1.3": modulo.ExecutaDetalhamentoNegociacao(Pedido, true, true, false); break;
                case "3.1": modulo.ExecutaDetalhamentoProvidenciaDois(Pedido, true, true, false); break;
                case "5.1": modulo.ExecutaDetalhamentoTotalEstoque(Pedido); break;
                case "5.2": modulo.ExecutaDetalhamentoTotalVendas(Pedido); break;
                case "5.3": modulo.ExecutaDetalhamentoTotalEstoqueObsoleto(Pedido); break;
            }

            // Only the last recorded command is checked, which is the detail query itself.
            var (_, sql, parametros) = comandos.Comandos.Last();
            var nomes = parametros.GetType().GetProperties().Select(p => p.Name.ToUpperInvariant()).ToList();
            // Every distinct :name in the SQL must match a property of the parameter object,
            // ignoring case; any name left over would be sent without a value.
            var semValor = Regex.Matches(sql, @":(\w+)").Select(m => m.Groups[1].Value).Distinct()
                .Where(n => !nomes.Contains(n.ToUpperInvariant())).ToList();
            Assert.Empty(semValor);
        }

        [Fact]
        public void Indicator_3_1_adds_the_counts_of_the_three_union_branches()
        {
            // The three answers stand for the counts of the three union branches, read as text.
            var (modulo, _) = Modulo("2", "0", "3");

            var total = modulo.Indicador10A(new IndicadorRequest { Empresa = 1, Revenda = 2, DtaContatoIni = Pedido.DataInicio, DtaContatoFim = Pedido.DataFim });

            // 2 + 0 + 3 gives 5, returned as text.
            Assert.Equal("5", total);
        }

        [Fact]
        public void Insurance_and_dispatcher_counts_put_each_selected_return_type_in_the_IN_list()
        {
            var (modulo, _) = Modulo();
            var request = new IndicadorRequest { Empresa = 1, Revenda = 2, DtaContatoIni = Pedido.DataInicio, DtaContatoFim = Pedido.DataFim };

            // The comma list is written into the SQL as literal values inside the IN list rather
            // than bound.
            Assert.Contains("RET.TIPO_RETORNO in (1,3))", modulo.SQLVendasSeguro(request, true, "1,3"));
            Assert.Contains("RET.TIPO_RETORNO in (2,4))", modulo.SQLVendasDespachante(request, true, "2,4"));
        }
    }
}
