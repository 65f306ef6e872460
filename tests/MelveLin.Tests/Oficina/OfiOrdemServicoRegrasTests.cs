/*
 * Runs work-order module methods against a recorded database context and checks what reached that
 * context rather than any return value. Each test builds a fresh context, seeds canned answers
 * keyed by the result type the module asks for, makes one call, and then reads the recorded
 * commands, SQL text or bound parameters. The non-public pending-returns method is reached through
 * reflection on a module built over the same context, so its statements are recorded like those of
 * the public methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Oficina.Modulo;
using Xunit;

namespace MelveLin.Tests.Oficina
{
    /// <summary>
    /// Work orders (OfiOrdemServicoModulo): pending parts returns, the returned-invoice
    /// warning, the requests of an order, closed orders by service type and the payer source.
    /// </summary>
    public class OfiOrdemServicoRegrasTests
    {
        /// <summary>
        /// GetMethod returns null once the name or binding flags stop matching, which shows up as a
        /// NullReferenceException. Any exception thrown inside the method arrives wrapped in
        /// TargetInvocationException.
        /// </summary>
        private static string OsPendentesDeDevolucao(ContextoGravado contexto, OfiOrdemServicoRequest request) =>
            (string)typeof(OfiOrdemServicoModulo)
                .GetMethod("RetornaOSPendentesDeDevolucao", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(ContextoGravado.Modulo<OfiOrdemServicoModulo>(contexto.Contexto), new object[] { request });

        /// <summary>
        /// Builds one row as the pending-returns method reads it; passing null for both contact
        /// keys gives a row that has no contact.
        /// </summary>
        private static IDictionary<string, object> Nota(object contatoServico, object contatoPeca) => new Dictionary<string, object>
        {
            ["CONTATO_NF_SERVICO"] = contatoServico,
            ["CONTATO_NF_PECA"] = contatoPeca,
            ["TIPO_OS_PECA"] = "E"
        };

        [Fact]
        public void Pending_returns_skip_a_pair_without_contact_and_bind_company_and_dealership_in_the_order_query()
        {
            var contexto = ContextoGravado.Novo();
            // The first row has no contact and the second has contact 7 on both invoices, so
            // exactly one scalar query is expected, and it belongs to the second row.
            contexto.Respostas[typeof(List<IDictionary<string, object>>)] =
                new List<IDictionary<string, object>> { Nota(null, null), Nota(7, 7) };
            var request = new OfiOrdemServicoRequest { CodigoEmpresa = 1, CodigoRevenda = 2 };

            OsPendentesDeDevolucao(contexto, request);

            var consultas = contexto.Comandos.Where(c => c.Metodo == "ObterScalar").ToList();
            Assert.Single(consultas);
            // The contact number is written into the SQL text itself, and the match is exact, down
            // to the double space before the equals sign.
            Assert.Contains("OOS.CONTATO  = 7", consultas[0].Sql);
            // Assert.Same checks reference identity: the request object itself must serve as the
            // bind parameters, which is how CodigoEmpresa 1 and CodigoRevenda 2 reach the query.
            Assert.Same(request, consultas[0].Parametros);
        }

        [Fact]
        public void Cancelled_service_invoice_with_issued_parts_invoice_gives_the_return_warning_with_its_date()
        {
            var contexto = ContextoGravado.Novo();
            contexto.Respostas[typeof(IDictionary<string, object>)] = new Dictionary<string, object>
            {
                ["QTD_NOTA_SERVICO"] = 1,
                ["QTD_NOTA_PECA"] = 1,
                ["FATOPERACAO"] = 50,
                ["NUMERO_NOTA_FISCAL"] = "123",
                ["SERIE_NOTA_FISCAL"] = "1",
                ["DTA_ENTRADA_SAIDA"] = new DateTime(2026, 3, 10),
                ["TIPO_TRANSACAO"] = "S21"
            };
            var modulo = ContextoGravado.Modulo<OfiOrdemServicoModulo>(contexto.Contexto);

            // The canned row has one service invoice and one parts invoice, so the call must
            // throw, and the message must name the invoice in the form Nota [123].
            var erro = Assert.Throws<BeltaroParametrosRequestInvalidos>(() => modulo.FaltaNotaDevolucaoPecas(1, 2, 30, "E"));

            Assert.Contains("Nota [123]", erro.Message);
            // Both sides use the default DateTime.ToString, so the comparison follows whatever
            // culture the test runs under.
            Assert.Contains(new DateTime(2026, 3, 10).ToString(), erro.Message);
        }

        [Fact]
        public void Requests_of_an_order_that_does_not_exist_come_back_as_an_empty_list_without_a_second_query()
        {
            var contexto = ContextoGravado.Novo();
            var modulo = ContextoGravado.Modulo<OfiOrdemServicoModulo>(contexto.Contexto);

            var lista = modulo.RetornaOfiSolicitacao(1, 2, 999);

            Assert.NotNull(lista);
            Assert.Empty(lista);
            // With no canned answer the first lookup finds nothing, and the single recorded
            // command shows the method stops there and returns an empty, non-null list.
            Assert.Single(contexto.Comandos);
        }

        [Fact]
        public void Closed_orders_by_service_type_query_closes_every_parenthesis_it_opens()
        {
            var contexto = ContextoGravado.Novo();
            var modulo = ContextoGravado.Modulo<OfiOrdemServicoModulo>(contexto.Contexto);

            modulo.ObtemNumeroOSPorTipoServico(1, 2, "10");

            var sql = contexto.Sql.Single();
            // Counting only checks that openings and closings balance in number, not that they
            // nest in the right order.
            Assert.Equal(sql.Count(c => c == '('), sql.Count(c => c == ')'));
        }

        [Fact]
        public void Payer_source_of_a_type_without_its_own_column_writes_no_update()
        {
            var contexto = ContextoGravado.Novo();
            var modulo = ContextoGravado.Modulo<OfiOrdemServicoModulo>(contexto.Contexto);

            modulo.AtualizaFontePagadora(1, 2, 10, 5, 'C');
            modulo.AtualizaFontePagadora(1, 2, 10, 5, 'E');

            // Type 'C' must send nothing at all, and type 'E' must send exactly one statement,
            // which targets FONTE_PAGADORA_EXT.
            var update = Assert.Single(contexto.Sql);
            Assert.Contains("FONTE_PAGADORA_EXT", update);
        }
    }
}
