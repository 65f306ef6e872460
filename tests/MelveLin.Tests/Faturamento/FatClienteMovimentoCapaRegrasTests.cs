/*
 * Drives several billing modules against ContextoGravado contexts, each created with
 * ContextoGravado.Modulo. Each test prepares the context before making one call: it puts a canned
 * answer per result type in Respostas, or sets ListasVazias so that lists come back empty. It then
 * calls one module method and inspects what the context recorded: the SQL text in Sql or the
 * parameter objects in Parametros. A search that finds nothing surfaces as a BeltaroException,
 * which some tests expect on purpose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using Xunit;

namespace MelveLin.Tests.Faturamento
{
    /// <summary>Billing modules: the customer search, the customer's IPI classification, the invoice header's retained freight ICMS and duplicate supplier invoice check, the mechanic commission copy and the customer alert date.</summary>
    public class FatClienteMovimentoCapaRegrasTests
    {
        [Fact]
        public void A_customer_search_by_tax_id_alone_runs_the_query()
        {
            var contexto = ContextoGravado.Novo();
            // With empty lists, the search ends in the "Nenhum registro" exception. Assert.Single
            // on Sql then shows that exactly one statement ran, with only the tax ID filled in.
            contexto.ListasVazias = true;
            var modulo = ContextoGravado.Modulo<FatClienteModulo>(contexto.Contexto);

            var erro = Assert.Throws<BeltaroException>(() => modulo.ProcurarCliente(new ProcurarClienteRequest { CnpjCpf = "529.982.247-25" }));

            Assert.Contains("Nenhum registro foi encontrado", erro.Message);
            Assert.Single(contexto.Sql);
        }

        [Fact]
        public void A_city_typed_in_capitals_is_bound_in_lower_case_as_the_columns_are()
        {
            var contexto = ContextoGravado.Novo();
            contexto.ListasVazias = true;
            var request = new ProcurarClienteRequest { Cidade = "CURITIBA" };

            Assert.Throws<BeltaroException>(() => ContextoGravado.Modulo<FatClienteModulo>(contexto.Contexto).ProcurarCliente(request));

            // The search changes the request object itself. The city comes back lower-cased with a
            // trailing % for a prefix match, so CURITIBA becomes curitiba%.
            Assert.Equal("curitiba%", request.Cidade);
        }

        [Fact]
        public void An_ipi_classification_applies_to_the_customer_it_names_only()
        {
            var contexto = ContextoGravado.Novo();
            // The canned classification names customer 5. The check must therefore hold when the
            // last argument is 5 and fail when it is 7, even though every other argument is the
            // same.
            contexto.Respostas[typeof(FatEnquadramentoIPIModel)] = new FatEnquadramentoIPIModel { Cliente = 5 };
            var modulo = ContextoGravado.Modulo<FatEnquadramentoIPIModulo>(contexto.Contexto);

            Assert.True(modulo.EnquadramentoIpi(1, 1, "V", 10, 5));
            Assert.False(modulo.EnquadramentoIpi(1, 1, "V", 10, 7));
        }

        [Fact]
        public void The_retained_freight_icms_is_computed_from_the_new_base()
        {
            var modulo = ContextoGravado.Modulo<FatMovimentoCapaModulo>(ContextoGravado.Novo().Contexto);
            var request = new PctAliqicmsIcmsretPfExitRequest { ValFretePf = 100m, PctMvaIcmsretPf = 50, PctAliqicmsIcmsretPf = 10m, BaseIcmsRetidoPf = 80m, CkbValorICMSFreteFPF = 'N' };

            // Worked numbers: a freight of 100 raised by an MVA of 50% gives a base of 150, which
            // replaces the old base of 80. Then 10% of 150 gives the retained ICMS of 15.
            var result = modulo.PctAliqicmsIcmsretPfExit(request);

            Assert.Equal(150m, result.BaseIcmsRetidoPf);
            Assert.Equal(15m, result.ValIcmsRetidoPf);
        }

        [Fact]
        public void An_invoice_of_a_supplier_with_two_registrations_is_searched_under_both()
        {
            var contexto = ContextoGravado.Novo();
            // A string answer of "J" and a list of two registrations are canned. The duplicate
            // check must then search both 7 and 9, not only the 7 passed in the call.
            contexto.Respostas[typeof(string)] = "J";
            contexto.Respostas[typeof(List<string>)] = new List<string> { "7", "9" };

            ContextoGravado.Modulo<FatMovimentoCapaModulo>(contexto.Contexto).ExisteNFMesmaNumeracaoSerieFornecedor(123, "1", 7);

            // The last bound parameter object is read through reflection, because the test does
            // not know its type. Only its clientes property is checked.
            var clientes = contexto.Parametros.Last().GetType().GetProperty("clientes").GetValue(contexto.Parametros.Last());
            Assert.Equal(new[] { "7", "9" }, Assert.IsAssignableFrom<IEnumerable<string>>(clientes));
        }

        [Fact]
        public void Copying_mechanic_commissions_with_one_list_empty_is_refused_with_412()
        {
            // Every selection list shown here is filled, so the 412 must come from a selection
            // list left unset on the model.
            var model = new FatComissaoMecanicoDuplicaComissaoMecanico { Empresa = 1, Revenda = 1, SelRegistroTipoOS = "0,1", SelRegistroCategoriaOS = "2", SelRegistroCategoriaServico = "3" };

            var erro = Assert.Throws<BeltaroException>(() => ContextoGravado.Modulo<FatComissaoMecanicoModulo>(ContextoGravado.Novo().Contexto).DuplicaComissaoMecanico(model));

            Assert.Equal(412, erro.GetStatusCode());
        }

        [Fact]
        public void An_alert_is_checked_against_todays_date_so_it_holds_on_its_last_day()
        {
            var contexto = ContextoGravado.Novo();

            new FatClienteAlertaModulo(contexto.Contexto).ObterLista(1);

            var parametros = contexto.Parametros[0];
            // DateTime.Today has a zero time of day. Binding it lets an alert whose end date is
            // today still compare as current.
            Assert.Equal(DateTime.Today, (DateTime)parametros.GetType().GetProperty("Data").GetValue(parametros));
        }
    }
}
