/*
 * Tests for three shared vehicle modules: the negotiation insert, the vehicle search used when
 * including an order, and the approved-appraisal read. Each test gets a fresh recording context
 * from ContextoGravado. The assertions read the SQL and parameters it captured, or the row a
 * configured Respostas entry sends back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Models.VeiculoCompartilhado;
using MelveLin.VeiculoCompartilhado.Modulo;
using Xunit;

namespace MelveLin.Tests.Veiculo
{
    /// <summary>
    /// Vehicle shared modules: the negotiation insert binds a value to every column, the
    /// order-inclusion vehicle search binds the %-wrapped model and colour, and the approved
    /// appraisal comes back as a whole row.
    /// </summary>
    public class VeiNegociacaoPedidoAvaliacaoTests
    {
        [Fact]
        public void Negotiation_insert_gives_a_bound_value_to_every_column()
        {
            var contexto = ContextoGravado.Novo();
            var modulo = ContextoGravado.Modulo<PropostaGeralModulo>(contexto.Contexto);

            modulo.InsertNegociacao(new VeiNegociacaoModel { Empresa = 1, Revenda = 1, Proposta = 10, Negociacao = 1, DtaNegociacao = new DateTime(2024, 5, 6, 13, 0, 0) });

            // Single fails unless exactly one recorded statement is the negotiation insert.
            var sql = contexto.Sql.Single(s => s.Contains("insert into VEI_NEGOCIACAO"));
            var partes = sql.Split("values");
            // Counts columns as the comma-separated names after the first '(' of the text before
            // values. For example, "insert into T (A,B,C) " gives "A,B,C) " and a count of 3.
            var colunas = partes[0].Substring(partes[0].IndexOf('(') + 1).Split(',').Length;
            // Collects every :name bind from the values part. Equal counts mean no column takes a
            // literal or is left without a value.
            var valores = Regex.Matches(partes[1], @":(\w+)").Select(m => m.Groups[1].Value).ToList();
            Assert.Equal(colunas, valores.Count);
            // GetProperty is case-sensitive by default, so each bind must match a
            // VeiNegociacaoModel property spelled exactly the same.
            Assert.All(valores, nome => Assert.NotNull(typeof(VeiNegociacaoModel).GetProperty(nome)));
        }

        [Fact]
        public void Order_inclusion_vehicle_search_binds_partial_model_and_colour()
        {
            var contexto = ContextoGravado.Novo();
            var modulo = ContextoGravado.Modulo<VeiPedidoModulo>(contexto.Contexto);

            modulo.ObterListaVeiConsultaVeiculoInclusaoPedido(new VeiFiltroConsultaVeiculoModel { Empresa = 1, Revenda = 1, Modelo = "GOL", Cor = "PRATA" });

            // The cast fails the test unless the last recorded parameters object can be read as a
            // string-keyed dictionary.
            var parametros = (IDictionary<string, object>)contexto.Parametros.Last();
            Assert.Equal("%GOL%", parametros["Modelo"]);
            Assert.Equal("%PRATA%", parametros["Cor"]);
        }

        [Fact]
        public void Approved_appraisal_comes_back_as_the_row_read()
        {
            var contexto = ContextoGravado.Novo();
            contexto.Respostas[typeof(List<VeiAvaliacaoModel>)] = new List<VeiAvaliacaoModel> { new VeiAvaliacaoModel { Empresa = 1, Avaliacao = 7, Chassi = "9BW000000000001" } };
            var modulo = ContextoGravado.Modulo<VeiAvaliacaoModulo>(contexto.Contexto);

            var avaliacao = modulo.ObterAvaliacaoAprovada(1, "9BW000000000001");

            // The null-conditional turns a missing result into a failed Equal against 7 rather
            // than a NullReferenceException.
            Assert.Equal(7, avaliacao?.Avaliacao);
        }
    }
}
