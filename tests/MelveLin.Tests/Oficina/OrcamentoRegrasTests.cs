using System;
using System.Collections.Generic;
using System.Reflection;
using MelveLin.Application.Oficina.Modulo;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils.Enums;
using Xunit;

namespace MelveLin.Tests.Oficina
{
    /// <summary>
    /// Workshop quote (orçamento) rules: the date and item checks made before a quote is saved,
    /// and which service types allow a negotiated discount.
    /// </summary>
    public class OrcamentoRegrasTests
    {
        private static GravarOrcamentoRequestModel Orcamento(DateTime? validade, DateTime? inicio, DateTime? fim) => new GravarOrcamentoRequestModel
        {
            Empresa = 1, Revenda = 1, Contato = 5,
            DataValidade = validade, DataInicio = inicio, DataFim = fim,
            Pecas = new List<PecaGravarOrcamentoRequestModel>(),
            Servicos = new List<ServicoGravarOrcamentoRequestModel>()
        };

        [Fact]
        public void Quote_needs_a_validity_date_a_start_from_today_an_end_after_the_start_and_some_item()
        {
            var modulo = new OfiOrcamentoModulo();
            var hoje = DateTime.Today;

            Assert.Equal("O campo data de validade deve ser preenchido.",
                Assert.Throws<BeltaroException>(() => modulo.GravaOrcamento(Orcamento(null, hoje, hoje))).Message);
            Assert.Equal("Data do orçamento maior que data do início do serviço.",
                Assert.Throws<BeltaroException>(() => modulo.GravaOrcamento(Orcamento(hoje.AddDays(10), hoje.AddDays(-1), null))).Message);
            Assert.Equal("Data do início do serviço maior que data do final do serviço.",
                Assert.Throws<BeltaroException>(() => modulo.GravaOrcamento(Orcamento(hoje.AddDays(10), hoje.AddDays(2), hoje.AddDays(1)))).Message);

            // Dates of today pass (only the date part counts); with no part or service the quote
            // has no request to belong to.
            Assert.Equal("[Erro 2900] Para gravar o orçamento é necessário enviar peças ou serviços.",
                Assert.Throws<BeltaroException>(() => modulo.GravaOrcamento(Orcamento(hoje.AddDays(10), hoje.AddHours(15), hoje))).Message);
        }

        [Fact]
        public void Discount_is_negotiable_only_for_the_service_types_the_parameters_allow()
        {
            var parametros = new PermiteNegociacaoParametroModel
            {
                PERMITE_NEGOCIAR_EXT = 'S', PERMITE_NEGOCIAR_INT = 'N', PERMITE_NEGOCIAR_GAR = 'S', PERMITE_NEGOCIAR_REV = null
            };
            var modulo = new OfiOrcamentoModulo();

            Assert.True(modulo.LiberaDesconto(1, 1, TipoServicoOficinaEnum.Externa, parametros));
            Assert.False(modulo.LiberaDesconto(1, 1, TipoServicoOficinaEnum.Interna, parametros));
            Assert.True(modulo.LiberaDesconto(1, 1, TipoServicoOficinaEnum.Garantia, parametros));
            Assert.False(modulo.LiberaDesconto(1, 1, TipoServicoOficinaEnum.Revisao, parametros));
            // Types outside the four never allow it.
            Assert.False(modulo.LiberaDesconto(1, 1, TipoServicoOficinaEnum.ContratoManutencaoPMS, parametros));
        }

        [Fact]
        public void Cancelling_a_quote_releases_the_part_quantity_from_the_committed_stock()
        {
            var contexto = ContextoGravado.Novo();
            contexto.Respostas[typeof(PecItemRevendaModel)] = new PecItemRevendaModel { Empresa = 1, Revenda = 1, ItemEstoque = 77, QtdComprometida = 10 };

            new CancelaOrcamentoModulo(contexto.Contexto).AtualizaItem(new PecaSolicitacaoOrcamentoModel { Empresa = 1, Revenda = 1, ItemEstoque = 77, Quantidade = 3 }, null);

            // 10 committed, less the 3 of the cancelled part.
            Assert.Equal(7d, QtdComprometidaGravada(contexto));
        }

        /// <summary>
        /// The committed quantity that the update of PEC_ITEM_REVENDA writes, or null when no such
        /// update was sent.
        /// </summary>
        private static double? QtdComprometidaGravada(ContextoGravado contexto)
        {
            double? gravada = null;
            foreach (var (metodo, sql, parametros) in contexto.Comandos)
                if (metodo == nameof(IMelveLinDbContext.Execute) && sql.Contains("QTD_COMPROMETIDA = :QtdComprometida"))
                {
                    // The module binds its values as a template object inside DynamicParameters.
                    var modelos = (System.Collections.IEnumerable)typeof(Dapper.DynamicParameters).GetField("templates", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(parametros);
                    foreach (var modelo in modelos)
                        gravada = (double)modelo.GetType().GetProperty("QtdComprometida").GetValue(modelo);
                }
            return gravada;
        }
    }
}
