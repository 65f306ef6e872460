/*
 * Both tests build CacProcessoPerguntasModulo without a context and expect a BeltaroException with
 * status 412, so the checks must run before any data access.
 */
using MelveLin.CRM.Compartilhado.Modulo;
using MelveLin.DTO.Models.CRM.Compartilhado;
using MelveLin.ExceptionManager;
using Xunit;

namespace MelveLin.Tests.CRM
{
    /// <summary>
    /// The dealer process checklist: a question's weight may not be negative, and a monthly checklist needs process, year and month.
    /// </summary>
    public class CacProcessoPerguntasTests
    {
        [Fact]
        public void A_question_with_a_negative_weight_is_refused_with_412()
        {
            // -1 is the nearest value below the allowed floor of 0.
            var erro = Assert.Throws<BeltaroException>(() => new CacProcessoPerguntasModulo().PostPerguntas(new CacProcessoPerguntasModel { Peso = -1 }));

            Assert.Equal(412, erro.GetStatusCode());
            Assert.Contains("Peso não pode ser inferior a 0.", erro.Message);
        }

        [Theory]
        [InlineData(null, 2024, 5, "Selecione um processo.")]
        [InlineData(3, null, 5, "Selecione um ano.")]
        [InlineData(3, 2024, null, "Selecione um mês.")]
        public void The_monthly_checklist_asks_for_process_then_year_then_month(int? processo, int? ano, int? mes, string mensagem)
        {
            // Each row leaves exactly one of the three fields null, so the message shows which
            // check fired; with two fields left null, only the first in process, year, month order
            // would be seen.
            var filtro = new MontaChecklistVerificacaoProcessoRequest { Empresa = 1, Revenda = 1, CodigoProcesso = processo, Ano = ano, Mes = mes };

            var erro = Assert.Throws<BeltaroException>(() => new CacProcessoPerguntasModulo().MontaChecklistVerificacaoProcesso(filtro));

            Assert.Equal(412, erro.GetStatusCode());
            Assert.Contains(mensagem, erro.Message);
        }
    }
}
