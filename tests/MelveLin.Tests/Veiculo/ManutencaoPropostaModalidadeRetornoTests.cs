/*
 * Every test gets a fresh ContextoGravado plus a module built on it. Respostas maps a result type
 * to the answer that queries of that type return. Sql and Comandos hold the statements the module
 * issued. Tests set answers first, call one module method, then inspect the recorded statements.
 * The payment check is a non-public method, so it is invoked through reflection with an argument
 * array that is read again afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MelveLin.DTO.Requests.VeiculoCompartilhado.Proposta;
using MelveLin.Utils.Geral;
using MelveLin.VeiculoCompartilhado.Modulo;
using Xunit;

namespace MelveLin.Tests.Veiculo
{
    /// <summary>
    /// Vehicle proposal maintenance: mandatory modalities all present, the sequence of
    /// a finance return (first return, line added to a found return, integrated line updated)
    /// and the payment sum of a proposal with a trade-in surplus.
    /// </summary>
    public class ManutencaoPropostaModalidadeRetornoTests
    {
        /// <summary>
        /// The recorder is returned together with the module so tests can set answers before the
        /// call and read the SQL afterwards.
        /// </summary>
        private static (ContextoGravado Contexto, ManutencaoPropostaModulo Modulo) Novo()
        {
            var contexto = ContextoGravado.Novo();
            return (contexto, ContextoGravado.Modulo<ManutencaoPropostaModulo>(contexto.Contexto));
        }

        [Fact]
        public void Negotiation_holding_every_mandatory_modality_is_not_rejected()
        {
            var (contexto, modulo) = Novo();
            // The string answer "S" and the single-item list "FINANCIAMENTO" are what the module's
            // queries see. With them, the check must return false, meaning the negotiation is not
            // rejected.
            contexto.Respostas[typeof(string)] = "S";
            contexto.Respostas[typeof(List<string>)] = new List<string> { "FINANCIAMENTO" };

            Assert.False(modulo.VerificaModalidadeObrigatoria(1, 2, 3, 1));
        }

        [Fact]
        public void First_finance_return_of_a_negotiation_gets_sequence_1()
        {
            var (contexto, modulo) = Novo();

            // No int answer is set, and the VEI_RETORNO insert must put sequence 1 right after the
            // four keys 7,8,9,10.
            modulo.GravaRetornoFin(7, 8, 9, 10, 5, 11, "RETORNO", 100m, 0m, DateTime.Now, "", "");

            Assert.Contains(contexto.Sql, s => s.Contains("INSERT INTO VEI_RETORNO (") && s.Contains("VALUES (7,8,9,10,1,"));
        }

        [Fact]
        public void Account_line_added_to_a_found_return_uses_that_return_sequence()
        {
            var (contexto, modulo) = Novo();
            // The int answer 3 plays the sequence of a return already found. The VEI_RETORNO_CONTA
            // insert must reuse it as the fifth value instead of starting a new one.
            contexto.Respostas[typeof(int)] = 3;

            modulo.GravaRetornoFin(7, 8, 9, 10, 5, 11, "RETORNO", 100m, 0m, DateTime.Now, "", "");

            var linha = contexto.Sql.Single(s => s.Contains("INSERT INTO VEI_RETORNO_CONTA"));
            Assert.Contains("VALUES (7,8,9,10,3,", linha);
        }

        [Fact]
        public void Integrated_account_line_is_updated_under_its_own_sequence()
        {
            var (contexto, modulo) = Novo();
            contexto.Respostas[typeof(int)] = 3;
            // This row describes an existing account line with SEQUENCIA 2 that is flagged
            // integrated. The update must key on 2, not on the return's 3.
            contexto.Respostas[typeof(IDictionary<string, object>)] = new Dictionary<string, object> { ["SEQUENCIA"] = 2, ["FIB_INTEGRADO"] = "S" };

            modulo.GravaRetornoFin(7, 8, 9, 10, 5, 11, "RETORNO", 100m, 0m, DateTime.Now, "", "");

            var update = contexto.Comandos.Single(c => c.Sql.Contains("UPDATE VEI_RETORNO_CONTA"));
            // The parameters are an object whose vSequencia property is read by reflection.
            Assert.Equal(2, update.Parametros.GetType().GetProperty("vSequencia").GetValue(update.Parametros));
        }

        [Fact]
        public void Trade_in_surplus_with_matching_sums_reports_no_payment_mismatch()
        {
            var (_, modulo) = Novo();
            // The entry of 120 exceeds the total of 100 with nothing left to finance: a trade-in
            // surplus of 20 that must not count as a payment mismatch.
            var proposta = new ManterPropostaRequest { ValTotal = 100m, ValEntrada = 120m, SaldoFinanciar = 0m };
            var erros = new ExceptionList();
            // Reflection's Invoke takes an object array, so the error list is read back from
            // argumentos[0] after the call.
            var argumentos = new object[] { erros, proposta, 0 };

            // ValidarValores is a non-public instance method, reached by reflection with the error
            // list, the proposal and 0.
            typeof(ManutencaoPropostaModulo).GetMethod("ValidarValores", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(modulo, argumentos);

            Assert.DoesNotContain("Somatório das formas de pagamento diferente do valor negociado.", ((ExceptionList)argumentos[0]).GetMessages());
        }
    }
}
