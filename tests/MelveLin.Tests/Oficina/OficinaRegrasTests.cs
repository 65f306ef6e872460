/*
 * Calls pure rules directly as static helpers, with no database context. One private calculation
 * is reached by reflection instead.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Oficina.Modulo;
using MelveLin.Oficina.Modulos;
using Xunit;

namespace MelveLin.Tests.Oficina
{
    public class OficinaRegrasTests
    {
        [Theory]
        [InlineData("F", 2)]
        [InlineData("C", 1)]
        [InlineData("G", 1)]
        [InlineData(null, 1)]
        public void Forma_pagamento_usa_contador_2_so_para_franquia(string tipoServicoOs, int contador)
        {
            // Only "F" selects counter 2, and any other type, null included, gets 1.
            Assert.Equal(contador, OfiFormaPagamentoModulo.ContadorPorTipoServico(tipoServicoOs));
        }

        [Theory]
        [InlineData(0, new int[] { }, 1)]
        [InlineData(2, new int[] { 1 }, 2)]
        [InlineData(2, new int[] { 1, 2, 3 }, 4)]
        [InlineData(1, new int[] { 2 }, 1)]
        public void Busca_contador_devolve_o_primeiro_livre_a_partir_do_inicial(int inicial, int[] usados, int esperado)
        {
            // The search starts at the initial value and steps up past used ones: 2 with 1, 2 and
            // 3 used gives 4, and 0 with nothing used gives 1 rather than 0.
            Assert.Equal(esperado, OfiFormaPagamentoModulo.ProximoContadorLivre(inicial, new HashSet<int>(usados)));
        }

        private static OfiClassificacaoClienteModel Faixa(char classificacao, char tipo, int inicial, int final) =>
            new OfiClassificacaoClienteModel { classificacao = classificacao, tipo = tipo, perInicial = inicial, perFinal = final };

        [Fact]
        public void Classificacao_aceita_faixas_sem_sobreposicao_por_tipo()
        {
            var lista = new List<OfiClassificacaoClienteModel>
            {
                Faixa('A', 'F', 51, 100), Faixa('B', 'F', 0, 50), Faixa('A', 'T', 0, 100)
            };

            // Type F has bands 0 to 50 and 51 to 100, which touch without sharing a value. Type T
            // is checked on its own, so its 0 to 100 band overlaps nothing.
            Assert.Equal("Ok", OfiClassificacaoClienteModulo.ValidaFaixasPercentual(lista));
        }

        [Theory]
        [InlineData(0, 60, 50, 100)]
        [InlineData(0, 50, 50, 100)]
        [InlineData(60, 40, 70, 100)]
        [InlineData(0, 50, 51, 101)]
        public void Classificacao_rejeita_faixa_invalida_ou_sobreposta(int ini1, int fim1, int ini2, int fim2)
        {
            var lista = new List<OfiClassificacaoClienteModel> { Faixa('A', 'P', ini1, fim1), Faixa('B', 'P', ini2, fim2) };

            // These cases overlap (0-60 and 50-100), share an edge (50), run backwards (60 to 40),
            // or, in the last, end at 101 with no overlap at all.
            Assert.NotEqual("Ok", OfiClassificacaoClienteModulo.ValidaFaixasPercentual(lista));
        }

        [Fact]
        public void Valor_do_servico_da_os_tira_o_percentual_de_desconto_gravado()
        {
            // Made without its constructor; the value is worked out from the line alone.
            var tipo = typeof(MelveLin.Application.Oficina.Modulo.MntServicoOSModulo);
            var modulo = RuntimeHelpers.GetUninitializedObject(tipo);
            var calcula = tipo.GetMethod("CalculaValorServico", BindingFlags.NonPublic | BindingFlags.Instance);
            var linha = new RetornaInformacaoServicoOSModel { Quantidade = 2, ValServico = 50, PerDesconto = 10 };

            // Quantity 2 at 50 makes 100, and removing the stored 10 percent gives 90.
            Assert.Equal(90m, (decimal?)calcula.Invoke(modulo, new object[] { "FORD", linha }));
        }
    }
}
