using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using MelveLin.DTO.Models.DealerQualification;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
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
        private static (IndicadoresPontoFocalModulo, ComandosSql) Modulo(params string[] linhas)
        {
            var contexto = DispatchProxy.Create<IMelveLinDbContext, ComandosSql>();
            var comandos = (ComandosSql)(object)contexto;
            comandos.Linhas = linhas.ToList();
            var modulo = new IndicadoresPontoFocalModulo();
            typeof(BaseModulo).GetField("_dbContext", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(modulo, contexto);
            return (modulo, comandos);
        }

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

            var (sql, parametros) = comandos.Chamadas.Last();
            var nomes = parametros.GetType().GetProperties().Select(p => p.Name.ToUpperInvariant()).ToList();
            var semValor = Regex.Matches(sql, @":(\w+)").Select(m => m.Groups[1].Value).Distinct()
                .Where(n => !nomes.Contains(n.ToUpperInvariant())).ToList();
            Assert.Empty(semValor);
        }

        [Fact]
        public void Indicator_3_1_adds_the_counts_of_the_three_union_branches()
        {
            var (modulo, _) = Modulo("2", "0", "3");

            var total = modulo.Indicador10A(new IndicadorRequest { Empresa = 1, Revenda = 2, DtaContatoIni = Pedido.DataInicio, DtaContatoFim = Pedido.DataFim });

            Assert.Equal("5", total);
        }

        [Fact]
        public void Insurance_and_dispatcher_counts_put_each_selected_return_type_in_the_IN_list()
        {
            var (modulo, _) = Modulo();
            var request = new IndicadorRequest { Empresa = 1, Revenda = 2, DtaContatoIni = Pedido.DataInicio, DtaContatoFim = Pedido.DataFim };

            Assert.Contains("RET.TIPO_RETORNO in (1,3))", modulo.SQLVendasSeguro(request, true, "1,3"));
            Assert.Contains("RET.TIPO_RETORNO in (2,4))", modulo.SQLVendasDespachante(request, true, "2,4"));
        }

        /// <summary>
        /// Keeps each command and its parameters; a list of text answers Linhas, any other answer is empty.
        /// </summary>
        public class ComandosSql : DispatchProxy
        {
            public List<(string, object)> Chamadas = new List<(string, object)>();
            public List<string> Linhas = new List<string>();

            protected override object Invoke(MethodInfo metodo, object[] args)
            {
                if (args.Length > 1 && args[0] is string sql) Chamadas.Add((sql, args[1]));
                var tipo = metodo.ReturnType;
                if (tipo == typeof(List<string>)) return Linhas;
                if (tipo.IsValueType) return Activator.CreateInstance(tipo);
                if (typeof(IList).IsAssignableFrom(tipo) || (tipo.IsClass && tipo != typeof(string) && tipo.GetConstructor(Type.EmptyTypes) != null))
                    return Activator.CreateInstance(tipo);
                return null;
            }
        }
    }
}
