/*
 * Runs several modules of the Fabrica.VW namespaces on recorded contexts and inspects what they
 * send. The checks cover the SQL text and bound values of the detailed log listing, the 412
 * refusal of a PPA export, the separation of questions 7A and 7B in the CSS load, and the keys in
 * the Contato column of the ILS log query. IlsLogModulo has its dependent modules written into
 * private fields by name before it is used.
 */
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using MelveLin.DTO.Models.Fabrica.VW;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.VW.Modulo;
using MelveLin.Fabrica.VW.Modulos;
using Xunit;

namespace MelveLin.Tests.Fabrica
{
    /// <summary>VW modules: the factory log listing, the PPA export, the CSS survey load and the ILS log.</summary>
    public class VwLogsPpaPesquisaCssTests
    {
        private static SisLogDetalhadoModulo SisLog(ContextoGravado contexto)
        {
            // The flag is set on the caller's context, which the test later reads back for the
            // recorded SQL and parameters.
            contexto.ListasVazias = true;
            return ContextoGravado.Modulo<SisLogDetalhadoModulo>(contexto.Contexto);
        }

        [Fact]
        public void The_log_listing_with_only_zero_keys_has_no_empty_where()
        {
            var contexto = ContextoGravado.Novo();

            SisLog(contexto).ObterSisLogDetalhado(new SisLogDetalhadoModel { Empresa = 0, Revenda = 0 });

            // Collapsing double spaces and upper-casing lets the check catch WHERE directly
            // followed by ORDER regardless of case. Only pairs are collapsed, so three spaces
            // become two and escape the match.
            Assert.DoesNotContain("WHERE ORDER", contexto.Sql[0].Replace("  ", " ").ToUpperInvariant());
        }

        [Fact]
        public void The_log_listing_binds_the_notifying_user_as_typed()
        {
            var contexto = ContextoGravado.Novo();

            SisLog(contexto).ObterSisLogDetalhado(new SisLogDetalhadoModel { Usuario = "MARIA" });

            var parametros = contexto.Parametros[0];
            // The value is read by property name through reflection, so the parameter object must
            // expose a property named exactly Usuario.
            Assert.Equal("MARIA", parametros.GetType().GetProperty("Usuario").GetValue(parametros));
        }

        [Fact]
        public void The_ppa_export_with_no_report_is_refused()
        {
            var contexto = ContextoGravado.Novo();

            var erro = Assert.Throws<BeltaroException>(() => ContextoGravado.Modulo<VwbPpaModulo>(contexto.Contexto)
                .Exportar(new VwbPpaBaseModel { Empresa = 1, Revenda = 1, AnoRef = 2024, MesRef = 3 }));

            Assert.Equal(412, erro.GetStatusCode());
        }

        [Fact]
        public void The_css_load_keeps_the_test_drive_questions_apart()
        {
            var contexto = ContextoGravado.Novo();
            // Only the two test drive answers are set, and with different values, so swapping them
            // would fail both asserts below.
            contexto.Respostas[typeof(VwbResultadoCssModel)] = new VwbResultadoCssModel { Questao7aRev = 80, Questao7bRev = 70 };

            var quesitos = ContextoGravado.Modulo<VwbResultadoCssModulo>(contexto.Contexto)
                .CarregaQuesito(new CarregaQuesitoRequest { Empresa = 1, Revenda = 1, Ano = 2024, Mes = 3 }).ListaQuesitos;

            Assert.Equal(80, quesitos.Single(q => q.Questao != null && q.Questao.StartsWith("Q.7A")).DN);
            Assert.Equal(70, quesitos.Single(q => q.Questao != null && q.Questao.StartsWith("Q.7B")).DN);
            // Together with the Single calls above, this requires every item to have a Questao and
            // each prefix to match exactly one item.
            Assert.DoesNotContain(quesitos, q => q.Questao == null);
        }

        [Fact]
        public void The_ils_log_shows_the_contact_and_order_keys_in_the_contato_column()
        {
            var contexto = ContextoGravado.Novo();
            contexto.Respostas[typeof(string)] = "1234";
            var modulo = ContextoGravado.Modulo<IlsLogModulo>(contexto.Contexto);
            // Both fields receive modules built on the same context, so any SQL those modules run
            // lands in the same recording.
            foreach (var (campo, valor) in new (string, object)[]
            {
                ("moduloVwbParametro", ContextoGravado.Modulo<VwbParametroModulo>(contexto.Contexto)),
                ("moduloIlsGatilho", ContextoGravado.Modulo<IlsGatilhoModulo>(contexto.Contexto)),
            })
                typeof(IlsLogModulo).GetField(campo, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(modulo, valor);

            modulo.ObterIntegracaoVWElsaProReserveEtka(1, 1, 567, 89);

            var (_, sql, parametros) = contexto.Comandos.Last();
            var contatos = Regex.Matches(sql, @"(\S+) Contato,").Select(m => m.Groups[1].Value)
                .Select(n => n.StartsWith(":") ? parametros.GetType().GetProperty(n.Substring(1))?.GetValue(parametros) : n);
            Assert.Equal(new object[] { "89X", "567E", "567I", "567R", "567" }, contatos);
        }
    }
}
