/*
 * Checks salesperson, NF-e, summary-report, portability-file and discount modules, mostly on
 * recorded contexts whose SQL and canned answers the tests control. Chamar reaches non-public
 * instance methods by name. Two tests read a small nfeProc document into TNfeProc with
 * XmlSerializer before passing it to the XML helpers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml.Serialization;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Faturamento.Models.Belrorix.procNFe;
using MelveLin.Faturamento.Modulo;
using MelveLin.Faturamento.Modulo.NFe;
using MelveLin.Faturamento.Modulos;
using Xunit;

namespace MelveLin.Tests.Faturamento
{
    /// <summary>Billing modules: salespeople (contact routing, free contact days), NF-e (tax code, referenced key), the PSI summary, the LGPD portability file and the Galraren discounts.</summary>
    public class FatVendedorNfeResumoLgpdTests
    {
        /// <summary>
        /// If the name is wrong or the method is public, GetMethod returns null and Invoke then
        /// throws a NullReferenceException. An exception thrown by the target method arrives
        /// wrapped in a TargetInvocationException.
        /// </summary>
        private static object Chamar<T>(T modulo, string metodo, params object[] args) =>
            typeof(T).GetMethod(metodo, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(modulo, args);

        [Fact]
        public void Contact_routing_adds_the_department_list_as_a_condition()
        {
            var contexto = ContextoGravado.Novo();
            var model = new BuscaVendedorClienteModel { SelVendedorCampanha = "", EncaminharContatoUsuario = true, TipoEncaminhamento = 2, ListaDepartamentos = "1.1.5" };

            ContextoGravado.Modulo<FatVendedorModulo>(contexto.Contexto).BuscaVendedorCliente(model);

            // The list "1.1.5" must become one condition on company 1, dealer 1 and department 5,
            // exactly as written in the asserted SQL.
            Assert.Contains("and (((FVE.EMPRESA = 1 and FVE.REVENDA = 1 and FVE.DEPARTAMENTO = 5)))", contexto.Sql.Single());
        }

        [Fact]
        public void Free_contact_days_are_counted_per_day_not_per_contact()
        {
            var contexto = ContextoGravado.Novo();
            // The salesperson lookup is answered with user "7" and 3 contacts.
            contexto.Respostas[typeof(FatMntVendedorModel)] = new FatMntVendedorModel { Usuario = "7", NroContatos = 3 };

            ContextoGravado.Modulo<FatVendedorModulo>(contexto.Contexto).BuscaDataContato(1, 1, 4, new DateTime(2026, 3, 1), new List<DateTime>());

            // The second recorded statement must not select CONTATO per row. This makes a day with
            // several contacts count as one day.
            Assert.DoesNotContain(" CONTATO,", contexto.Sql[1]);
        }

        [Fact]
        public void A_PIS_or_COFINS_CST_02_maps_to_2()
        {
            // Both helpers must map Item02 to 2, so the two XML paths give the same tax code.
            Assert.Equal(2, FatFuncoesXmlModulo.RetornarCodigoTributacao("Item02"));
            Assert.Equal(2, FatFuncoesXmlNotaFiscalUtils.RetornarCodigoTributacao("Item02"));
        }

        [Fact]
        public void A_note_referencing_a_paper_note_has_no_referenced_key()
        {
            const string xml = "<nfeProc versao=\"4.00\" xmlns=\"http://www.portalfiscal.inf.br/nfe\"><NFe><infNFe versao=\"4.00\"><ide>" +
                "<NFref><refNF><cUF>35</cUF><AAMM>2601</AAMM><mod>01</mod><serie>1</serie><nNF>10</nNF></refNF></NFref></ide></infNFe></NFe></nfeProc>";
            TNfeProc nota;
            using (var leitor = new StringReader(xml))
                nota = (TNfeProc)new XmlSerializer(typeof(TNfeProc)).Deserialize(leitor);

            // The note references only a refNF group, so it has no access key. The result must be
            // an empty string, neither null nor an exception.
            Assert.Equal("", new FatFuncoesXmlNotaFiscalUtils().ObterChaveNfeReferencia(nota));
        }

        [Fact]
        public void The_PSI_report_has_one_entry_per_contact_with_its_pending_calls()
        {
            var contexto = ContextoGravado.Novo();
            contexto.ListasVazias = true;
            contexto.Respostas[typeof(List<SqlPesquisaSastifacaoInternaModel>)] = new List<SqlPesquisaSastifacaoInternaModel>
            {
                new SqlPesquisaSastifacaoInternaModel { TotalLigacoes = 5, TotalResposta = 2, SemContato = 1 },
                new SqlPesquisaSastifacaoInternaModel { TotalLigacoes = 4, TotalResposta = 1, SemContato = 0 },
            };

            var relatorio = ContextoGravado.Modulo<ResumoGeralModulo>(contexto.Contexto)
                .RelatorioPsi(new ResumoGerencialInputBaseModel { Empresa = 1, Revenda = 1, DataInicio = new DateTime(2026, 3, 1), DataFim = new DateTime(2026, 3, 31) });

            // Pending calls are TotalLigacoes minus TotalResposta minus SemContato. That gives
            // 5-2-1=2 and 4-1-0=3, one entry per canned row and in the same order.
            Assert.Equal(new[] { 2m, 3m }, relatorio.PesquisaSastifacaoInterna.Select(p => p.LigacoesPedentes));
        }

        [Fact]
        public void The_portability_file_is_made_for_a_document_of_no_customer()
        {
            var modulo = ContextoGravado.Modulo<FatGeraArqPortabilidadeLgpdModulo>(ContextoGravado.Novo().Contexto);

            var texto = Encoding.UTF8.GetString(modulo.GetArquivo(1, 1, "52998224725"));

            // The document number matches no customer in the empty context, yet the file still
            // gets its C01 record, with every field empty.
            Assert.Contains("C01;;;;;;;", texto);
        }

        [Fact]
        public void Both_discounts_come_off_the_amount_sent_to_Galraren()
        {
            var contexto = ContextoGravado.Novo();
            contexto.Respostas[typeof(CarregaDesconto)] = new CarregaDesconto { Desconto = 100, DescontoMO = 50 };

            var valor = Chamar(ContextoGravado.Modulo<GalrarenModulo>(contexto.Contexto), "VerificaDesconto", new IntegracaoGalrarenModel(), 1000d);

            // Both discounts are subtracted from the amount: 1000 - 100 - 50 = 850.
            Assert.Equal(850d, valor);
        }
    }
}
