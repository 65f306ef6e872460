/*
 * Runs general and user modules on ContextoGravado and inspects what they send: the recorded SQL
 * text or the last parameter object. Valor reads a property of such a parameter object by
 * reflection, because anonymous objects have no static type to cast to.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelveLin.DTO.Models.Cac;
using MelveLin.DTO.Models.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using Xunit;

namespace MelveLin.Tests.Geral
{
    /// <summary>General modules: schedule counters, trigger log marks, the service monitoring log, message timestamps, user setting and menu copies and the template tag lists.</summary>
    public class GerAgendamentoUsuariosDocumentoTests
    {
        private static object Valor(object parametros, string nome) => parametros.GetType().GetProperty(nome).GetValue(parametros);

        [Fact]
        public void A_schedule_counter_that_does_not_exist_is_refused_as_invalid()
        {
            var modulo = ContextoGravado.Modulo<GerAgendamentoBaseModulo>(ContextoGravado.Novo().Contexto);

            // With no stored schedule for these arguments, the module throws the invalid-request
            // exception instead of returning an empty result.
            Assert.Throws<BeltaroParametrosRequestInvalidos>(() => modulo.ObterAgendamentosMelveLin<object>(10, 99));
        }

        [Fact]
        public void Marking_a_trigger_done_counts_only_the_entry_of_that_company()
        {
            var contexto = ContextoGravado.Novo();
            // Entries are dot-separated triples joined by semicolons. Only the entry of company 1
            // has its count raised from 1 to 2, while 11.1.S, which merely begins with the same
            // digit, is untouched.
            contexto.Respostas[typeof(GerLogTriggerModel)] = new GerLogTriggerModel { Realizado = "11.1.S;1.1.S" };

            ContextoGravado.Modulo<GerLogTriggerModulo>(contexto.Contexto).MarcaRealizadoPecItemEstoque(5, 1, "S");

            Assert.Equal("11.1.S;1.2.S", ((GerLogTriggerModel)contexto.Parametros.Last()).Realizado);
        }

        [Fact]
        public void A_service_run_with_no_error_text_is_logged()
        {
            var contexto = ContextoGravado.Novo();

            ContextoGravado.Modulo<GerMonitoramentoServicoModulo>(contexto.Contexto).GravaLog("SyncPackage", "S", null);

            // A null error text must still produce the insert.
            Assert.StartsWith("insert into GER_MONITORAMENTO_SERVICO", contexto.Sql.Last().Trim());
        }

        [Fact]
        public void A_message_posted_through_a_context_is_stamped_after_the_latest_one_in_that_context()
        {
            var contexto = ContextoGravado.Novo();
            var ultima = new DateTime(2999, 1, 1);
            // The latest stamp in the context lies far in the future, so the result proves the
            // module builds on it, one second later, and not on the clock.
            contexto.Respostas[typeof(DateTime?)] = (DateTime?)ultima;

            var data = new GerMensagemModulo(contexto.Contexto).PostGerMensagem(new GerMensagemModel { UsuarioOrigem = 1, UsuarioDestino = 2 });

            Assert.Equal(ultima.AddSeconds(1), data);
        }

        [Fact]
        public void Copying_a_user_setting_copies_its_number()
        {
            var contexto = ContextoGravado.Novo();
            contexto.Respostas[typeof(IDictionary<string, object>)] = new Dictionary<string, object> { ["QTD_VISITAS_DIA"] = 5m };

            ContextoGravado.Modulo<UsuariosModulo>(contexto.Contexto).CopiaConfiguracoes(1, 2);

            // The copied decimal is written as the quoted text of the number, 5.
            Assert.Contains("QTD_VISITAS_DIA = '5'", contexto.Sql.Last());
        }

        [Fact]
        public void Changing_a_menu_the_user_lacks_grants_the_new_menu()
        {
            var contexto = ContextoGravado.Novo();

            ContextoGravado.Modulo<UsuariosModulo>(contexto.Contexto).AlteraMenuUsuario(7, 1, 1, 100, 200);

            // When the user lacks the old menu 100, the last parameters carry the new menu 200.
            Assert.Equal(200, Valor(contexto.Parametros.Last(), "menu"));
        }

        [Fact]
        public void Template_tag_lists_offer_the_tags_and_captions_templates_use()
        {
            var modulo = ContextoGravado.Modulo<GerDocumentoModulo>(ContextoGravado.Novo().Contexto);

            Assert.Contains(modulo.GetListTipoVariaveis('M'), t => t.Variavel == "<REVENDA>");
            Assert.Contains(modulo.GetListTipoVariaveis('A'), t => t.Variavel == "<VALOR-SERVICO12>");
            Assert.Contains(modulo.GetListTipoVariaveis('O'), t => t.Variavel == "<NUM_SOLICITACAO_@1>" && t.Significado == "Número da Solicitação");
        }
    }
}
