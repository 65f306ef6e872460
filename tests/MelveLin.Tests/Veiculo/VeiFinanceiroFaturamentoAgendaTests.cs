using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Reflection;
using MelveLin.DTO.Models.Financeiro.Compartilhado;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Fabrica.Chrysler.Model;
using MelveLin.Infra.Interfaces;
using MelveLin.Veiculo.Modulo;
using Xunit;

namespace MelveLin.Tests.Veiculo
{
    /// <summary>
    /// Vehicle finance and invoicing: the financial proposal filter and payable titles,
    /// the vehicle invoicing filter, the F&amp;I summary ordering, the return entries' invoice link
    /// and the automatic delivery booking.
    /// </summary>
    public class VeiFinanceiroFaturamentoAgendaTests
    {
        /// <summary>Answers every parameter read with the given row, but finds no default company of the user.</summary>
        public class ContextoAgenda : ContextoGravado
        {
            /// <summary>
            /// Calls the base first so the call is still recorded, then may replace only the answer
            /// that came back.
            /// </summary>
            protected override object Invoke(MethodInfo metodo, object[] args)
            {
                var resposta = base.Invoke(metodo, args);
                // The return-type check runs first, so the cast of the first argument to the SQL
                // string happens only for methods returning AuxiliarModel. With SemRevendaPadrao
                // set, a read whose SQL names GER_USUARIO_REVENDA gets null, while every other
                // AuxiliarModel read still gets the configured row.
                if (metodo.ReturnType == typeof(AuxiliarModel) && ((string)args[0]).Contains("GER_USUARIO_REVENDA") && SemRevendaPadrao)
                    return null;
                return resposta;
            }

            /// <summary>
            /// Read on every call and false by default, so the proxy answers exactly like
            /// ContextoGravado until a test sets it.
            /// </summary>
            public bool SemRevendaPadrao;
        }

        private static ContextoAgenda Agenda(string tipoVenda, bool semRevendaPadrao)
        {
            // DispatchProxy.Create builds a type that derives from ContextoAgenda and implements
            // IMelveLinDbContext, so the same instance serves as the context and exposes the
            // test's settings.
            var contexto = (ContextoAgenda)(object)DispatchProxy.Create<IMelveLinDbContext, ContextoAgenda>();
            contexto.ListasVazias = true;
            contexto.SemRevendaPadrao = semRevendaPadrao;
            // Every AuxiliarModel read gets this one row, so tipoVenda is the only input that
            // differs between the two booking tests.
            contexto.Respostas[typeof(AuxiliarModel)] = new AuxiliarModel
            {
                PrazoEntregaVeiculo = 24, QtdEntregaDia = 5, ListaPadraoEntrega = 0,
                AgendaAutoNovoUsado = 'T', AgendaAutoVendaDireta = 'S', AgendaAutoFrotista = 'S', AgendaAutoNormal = 'S',
                NovoUsado = "N", TipoVenda = tipoVenda, Usuario = 7, Entrega = "S", EmpresaUsuario = 1, RevendaUsuario = 2
            };
            // Any nullable-date read answers a day thirty days after the run date.
            contexto.Respostas[typeof(DateTime?)] = DateTime.Today.AddDays(30);
            return contexto;
        }

        [Fact]
        public void Financial_query_filter_without_store_starts_with_where()
        {
            // A private static method, so it is reached by reflection with both binding flags; the
            // null second argument is the case the test name calls without a store.
            var metodo = typeof(ConsultaFinanceiraPropostaModulo).GetMethod("MontaSqlWhereFiltroParaPropostaZero", BindingFlags.NonPublic | BindingFlags.Static);
            var args = new object[] { new ConsultaPropostaRequestModel { DataPropostaIni = new DateTime(2024, 1, 1) }, null };

            // Trim drops surrounding whitespace so StartsWith checks that WHERE is the first
            // keyword, with the date condition joined to it by AND.
            var where = ((string)metodo.Invoke(null, args)).Trim();

            Assert.StartsWith("WHERE ", where);
            Assert.Contains(" AND PP.DTA_EMISSAO >= :DataPropostaIni", where);
        }

        [Fact]
        public void Paid_payable_title_reduces_the_proposal_paid_total()
        {
            var metodo = typeof(ConsultaFinanceiraPropostaModulo).GetMethod("ProcessaTituloOutros", BindingFlags.NonPublic | BindingFlags.Instance);
            var proposta = new ConsultaFinanceiraPropostaModel { Valor = 1000m };
            var pagamento = new PagamentoPropostaModel { Empresa = 1, Revenda = 2, Proposta = 300, Valor = 1000 };
            var titulo = new FinTituloModel { Status = "PT", Tipo = "CX", ValTitulo = 300m, PagarReceber = 'P' };

            // The method returns nothing and writes its result into the proposal model, which the
            // asserts then read.
            metodo.Invoke(new ConsultaFinanceiraPropostaModulo(), new object[] { new List<DetalhePagamentoModel>(), proposta, pagamento, titulo });

            Assert.Equal(-300m, proposta.ValorPago);
            // The expected 1300 is the proposal's 1000 minus the -300 recorded as paid.
            Assert.Equal(1300m, proposta.ValorAReceber);
        }

        [Fact]
        public void Vehicle_invoicing_with_only_a_start_date_filters_from_that_date()
        {
            var contexto = ContextoGravado.Novo();
            contexto.ListasVazias = true;
            var modulo = ContextoGravado.Modulo<FaturamentoVeiculoModulo>(contexto.Contexto);

            modulo.ObterListaFaturamentoVeiculo(new FiltroRequest { DataEntrada = "2024-01-01", Empresa = 1 });

            // Splitting on a null separator array splits on any whitespace, and RemoveEmptyEntries
            // collapses the runs, so the asserts do not depend on the line breaks or indentation
            // of the generated SQL.
            var sql = string.Join(" ", contexto.Sql.Last().Split((char[])null, StringSplitOptions.RemoveEmptyEntries));
            Assert.Contains("WHERE FMC.DTA_DOCUMENTO >= ", sql);
            Assert.Contains(" AND FMC.EMPRESA = :Empresa", sql);
        }

        [Fact]
        public void Brand_group_code_filters_the_group_brands_in_the_sql()
        {
            var contexto = ContextoGravado.Novo();
            contexto.ListasVazias = true;
            var modulo = ContextoGravado.Modulo<FaturamentoVeiculoModulo>(contexto.Contexto);

            modulo.ObterListaFaturamentoVeiculo(new FiltroRequest { DataEntrada = "2024-01-01", DataSaida = "2024-01-31", Marca = "ROY" });

            // The group code is expected to turn into a literal IN list inside the SQL, not a
            // bound :Marca parameter.
            Assert.Contains("GR.MARCA IN ('REB', 'ROYA', 'ROY')", contexto.Sql.Last());
            Assert.DoesNotContain(":Marca", contexto.Sql.Last());
        }

        [Fact]
        public void Summary_ordering_refuses_only_the_code_of_the_totalized_field()
        {
            var modulo = new ResumoVeiVendidosFIModulo();

            // 6 sorts by client name, 8 by service provider.
            Assert.False(modulo.OrdemTotValida("6", "CL"));
            Assert.True(modulo.OrdemTotValida("6", "TS"));
            Assert.False(modulo.OrdemTotValida("8", "PR"));
            Assert.True(modulo.OrdemTotValida("8", "CL"));
        }

        [Fact]
        public void Clearing_the_invoice_link_of_return_entries_runs_and_reopens_them_as_A()
        {
            var contexto = ContextoGravado.Novo();
            var modulo = ContextoGravado.Modulo<VeiRetornoModulo>(contexto.Contexto);

            modulo.LimpaNotaFiscalVeiRetorno(new LimpaNotaFiscalVeiRetornoRequestModel
            {
                Empresa = 1, Revenda = 2, NumeroNotaFiscal = 123, SerieNotaFiscal = "1", TipoTransacao = "S21", Contador = 1
            });

            // Assert.Single fails if the module issued anything other than exactly one statement,
            // and returns that statement.
            var sql = Assert.Single(contexto.Sql);
            Assert.StartsWith("UPDATE VEI_RETORNO", sql);
            // The newline in the expected text ties the check to the SQL's own line layout.
            Assert.Contains(",SITUACAO = 'A'\n", sql);
        }

        [Fact]
        public void Linking_return_entries_to_a_filled_invoice_runs_the_update()
        {
            var contexto = ContextoGravado.Novo();
            var modulo = ContextoGravado.Modulo<VeiRetornoModulo>(contexto.Contexto);

            modulo.AlterarVeiRetorno(new AlterarVeiRetornoRequestModel
            {
                Empresa = 1, Revenda = 2, NumeroNotaFiscal = 123, SerieNotaFiscal = "1", TipoTransacao = "S21", Contador = 1,
                Proposta = 300, Negociacao = 1, Sequencia = 1
            });

            Assert.StartsWith("UPDATE VEI_RETORNO", Assert.Single(contexto.Sql));
        }

        [Fact]
        public void Delivery_booking_of_a_proposal_without_sale_type_books_nothing()
        {
            var contexto = Agenda(null, false);

            ContextoGravado.Modulo<IntegraVeiculoServer>(contexto.Contexto)
                .GravaAgendaEntrega(1, 2, 7, 300, "V1", "ORACLE", DateTime.Today);

            // The check covers every recorded statement, so reads may still run as long as no
            // booking row is inserted.
            Assert.DoesNotContain(contexto.Sql, s => s.Contains("INSERT INTO VEI_AGENDA_ENTREGA"));
        }

        [Fact]
        public void Delivery_booking_for_a_user_without_default_store_is_inserted()
        {
            // The sale type is set and the user's default-store lookup returns null, which still
            // has to end in an insert.
            var contexto = Agenda("N", true);

            ContextoGravado.Modulo<IntegraVeiculoServer>(contexto.Contexto)
                .GravaAgendaEntrega(1, 2, 7, 300, "V1", "ORACLE", DateTime.Today);

            Assert.Contains(contexto.Sql, s => s.Contains("INSERT INTO VEI_AGENDA_ENTREGA"));
        }
    }
}
