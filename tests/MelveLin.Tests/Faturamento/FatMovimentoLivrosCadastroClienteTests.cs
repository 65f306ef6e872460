/*
 * Exercises billing-movement, fiscal-book and customer modules on recorded contexts. Canned
 * Respostas feed each query, and the tests read back either the recorded SQL or the models
 * returned. The Notificar helper builds FatNotificacaoCadastroDesatualizadoModulo without its
 * constructor and puts two modules, each over its own context, into private fields. The warning
 * logic then runs on a chosen period and last-change date alone.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Ralretor.Modulo;
using MelveLin.Faturamento.Modulo;
using Xunit;

namespace MelveLin.Tests.Faturamento
{
    /// <summary>Billing movement, books and customer modules: equivalent parts of an entry line, the free description line update, the closed diary day, the outdated customer register warning and the company update.</summary>
    public class FatMovimentoLivrosCadastroClienteTests
    {
        [Fact]
        public void A_line_whose_part_relates_to_two_stock_items_is_listed_once()
        {
            var contexto = ContextoGravado.Novo();
            // The first two rows share Ordem 1 but hold different stock items, which is the case
            // that could list that line twice. The expected result is orders 1 and 2, each listed
            // once.
            contexto.Respostas[typeof(List<ItemEntradaSimplificadoModel>)] = new List<ItemEntradaSimplificadoModel>
            {
                new ItemEntradaSimplificadoModel { Ordem = 1, ItemEstoque = 10 },
                new ItemEntradaSimplificadoModel { Ordem = 1, ItemEstoque = 11 },
                new ItemEntradaSimplificadoModel { Ordem = 2, ItemEstoque = 12 },
            };

            var linhas = ContextoGravado.Modulo<FatMovimentoItemModulo>(contexto.Contexto).ConsultaPecaEquivalente(new FatMovimentoCapaBaseModel());

            Assert.Equal(new[] { 1, 2 }, linhas.ConvertAll(l => l.Ordem));
        }

        [Fact]
        public void Updating_a_free_description_line_touches_that_line_only()
        {
            var contexto = ContextoGravado.Novo();
            var linha = new FatMovimentoDescLivreModel { Empresa = 1, Revenda = 1, NumeroNotaFiscal = 5, SerieNotaFiscal = "1", TipoTransacao = "E01", Contador = 1, Ordem = 2 };

            ContextoGravado.Modulo<FatMovimentoDescLivreModulo>(contexto.Contexto).AtualizaFatMovDescLivre(linha);

            // Exactly one statement must run, and its WHERE clause must name the Ordem, so that
            // other lines of the same note are left untouched.
            Assert.Contains("ORDEM = :Ordem", Assert.Single(contexto.Sql));
        }

        [Fact]
        public void A_movement_in_the_afternoon_of_the_last_closed_diary_day_is_refused()
        {
            var contexto = ContextoGravado.Novo();
            // The last closed diary day comes back with no time of day. A movement at 14:30 on
            // that same day must still be refused, so the comparison has to be by day and not by
            // exact time.
            contexto.Respostas[typeof(DateTime?)] = new DateTime(2026, 3, 31);

            var erro = Assert.Throws<BeltaroException>(() => ContextoGravado.Modulo<FatNumeracaoLivrosModulo>(contexto.Contexto).VerificaDiarioEmitido(1, 1, new DateTime(2026, 3, 31, 14, 30, 0)));

            Assert.Equal(412, erro.GetStatusCode());
        }

        [Fact]
        public void A_customer_updated_yesterday_is_not_flagged_under_a_90_day_period()
        {
            // The last change was one day before UtcNow, which is well inside the 90-day period,
            // so no warning is raised.
            var notificacao = Notificar(DateTime.UtcNow.AddDays(-1), 90);

            Assert.False(notificacao.NotificaCadastroDesatualizado);
        }

        [Fact]
        public void The_warning_cites_the_configured_period()
        {
            // A hundred days exceeds the 90-day period. The message must quote the configured
            // number in brackets.
            var notificacao = Notificar(DateTime.UtcNow.AddDays(-100), 90);

            Assert.True(notificacao.NotificaCadastroDesatualizado);
            Assert.Contains("[90] dias", notificacao.Mensagem);
        }

        [Fact]
        public void A_company_update_with_no_accountant_and_a_state_registration_builds_a_valid_set_list()
        {
            var contexto = ContextoGravado.Novo();
            // PararEm makes the context throw ContextoGravado.Parada at Execute. The update
            // statement is therefore recorded and can be inspected, but it is never run.
            contexto.PararEm = "Execute";
            // As the test name says, a Contador of -1 means there is no accountant, while the
            // state registration is filled in.
            var pessoa = new FatPessoaJuridicaSimplificado { Cliente = 7, Contador = -1, InscricaoEstadual = "123456" };

            Assert.Throws<ContextoGravado.Parada>(() => ContextoGravado.Modulo<FatPessoaJuridicaModulo>(contexto.Contexto).UpdatePessoaJuridicaSimplificado(pessoa));

            // The last recorded statement must not contain SET followed directly by a comma. That
            // shape would be invalid SQL.
            Assert.DoesNotMatch(@"set\s*,", contexto.Sql[^1]);
        }

        private static FatNotificacaoCadastroDesatualizadoModel Notificar(DateTime ultimaAlteracao, int dias)
        {
            var parametros = ContextoGravado.Novo();
            parametros.Respostas[typeof(FatParametroUltimaAtualizacaoModel)] = new FatParametroUltimaAtualizacaoModel { DiasNotificacao = dias, DataUltimaAlteracao = ultimaAlteracao };
            // GetUninitializedObject skips the constructor. Only the two fields set below hold
            // values, and every other field keeps its default.
            var modulo = (FatNotificacaoCadastroDesatualizadoModulo)RuntimeHelpers.GetUninitializedObject(typeof(FatNotificacaoCadastroDesatualizadoModulo));
            var campos = typeof(FatNotificacaoCadastroDesatualizadoModulo);
            // The private fields are found by their name strings. If a field is renamed, GetField
            // returns null and SetValue throws here at run time.
            campos.GetField("moduloParametro", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(modulo, ContextoGravado.Modulo<FatParametroModulo>(parametros.Contexto));
            campos.GetField("moduloLanreriaParametro", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(modulo, ContextoGravado.Modulo<LanreriaParametroModulo>(ContextoGravado.Novo().Contexto));

            return modulo.NotificarCadastroDesatualizado(1, 1, 7);
        }
    }
}
