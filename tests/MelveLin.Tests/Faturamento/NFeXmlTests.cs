/*
 * Reads an authorised nfeProc 4.00 document from a string into TNfeProc with XmlSerializer. It
 * then checks the FatFuncoesXmlModulo readers for the item's ICMS, PIS and COFINS and for the
 * referenced key. A second document, one without PIS and COFINS groups, goes through
 * ExtrairDescricaoLivreNotaFiscal. A theory maps enum item names to tax situation codes.
 */
using System.IO;
using System.Xml.Serialization;
using MelveLin.Application.Fulfillment.ManipularNotaFiscal;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Faturamento.Models.Belrorix.procNFe;
using MelveLin.Faturamento.Modulo.NFe;
using Xunit;

namespace MelveLin.Tests.Faturamento
{
    /// <summary>
    /// Reading the taxes of an authorised NF-e (nfeProc 4.00) into the billing models.
    /// </summary>
    public class NFeXmlTests
    {
        /// <summary>
        /// Every child element inherits the xmlns declared on nfeProc. It has to match the
        /// namespace the TNfeProc classes are declared with, or XmlSerializer maps nothing. Only
        /// the parts the tests read are present: one refNFe key and one item with ICMS20, PISAliq
        /// and COFINSAliq groups.
        /// </summary>
        private const string Xml =
            "<nfeProc versao=\"4.00\" xmlns=\"http://www.portalfiscal.inf.br/nfe\"><NFe><infNFe versao=\"4.00\" Id=\"NFe35200000000000000000550010000000011000000010\">" +
            "<ide><NFref><refNFe>35190000000000000000550010000000021000000025</refNFe></NFref></ide>" +
            "<det nItem=\"1\"><imposto>" +
            "<ICMS><ICMS20><orig>1</orig><CST>20</CST><modBC>3</modBC><pRedBC>10.00</pRedBC><vBC>90.00</vBC><pICMS>18.00</pICMS><vICMS>16.20</vICMS><vICMSDeson>1.80</vICMSDeson><motDesICMS>9</motDesICMS></ICMS20></ICMS>" +
            "<PIS><PISAliq><CST>01</CST><vBC>100.00</vBC><pPIS>1.65</pPIS><vPIS>1.65</vPIS></PISAliq></PIS>" +
            "<COFINS><COFINSAliq><CST>01</CST><vBC>100.00</vBC><pCOFINS>7.60</pCOFINS><vCOFINS>7.60</vCOFINS></COFINSAliq></COFINS>" +
            "</imposto></det></infNFe></NFe></nfeProc>";

        /// <summary>
        /// The document is parsed again on each call, so no two tests share one deserialized
        /// object.
        /// </summary>
        private static TNfeProc Ler()
        {
            using var leitor = new StringReader(Xml);
            return (TNfeProc)new XmlSerializer(typeof(TNfeProc)).Deserialize(leitor);
        }

        [Fact]
        public void ICMS_of_the_item_is_read_with_its_codes_and_values()
        {
            var icms = FatFuncoesXmlModulo.ObtemICMSNF(Ler().NFe.infNFe.det[0]);

            // CST 20 arrives as the integer 20, and the amounts keep their two decimal places. The
            // pRedBC and pICMS values are not asserted.
            Assert.Equal(1, icms.Orig);
            Assert.Equal(20, icms.Cst);
            Assert.Equal(3, icms.ModBC);
            Assert.Equal(90.00m, icms.VBC);
            Assert.Equal(16.20m, icms.VIcms);
            Assert.Equal(1.80m, icms.VIcmsDeson);
            Assert.Equal(9, icms.MotDesICMS);
        }

        [Fact]
        public void PIS_COFINS_at_a_rate_and_the_referenced_key_are_read()
        {
            var doc = Ler();
            var pis = FatFuncoesXmlModulo.ObterPisAliqDaNF(doc.NFe.infNFe.det[0]);
            var cofins = FatFuncoesXmlModulo.ObterCofinsAliqDaNF(doc.NFe.infNFe.det[0]);

            // The PIS CST "01" compares equal to the decimal 1, so the leading zero is lost in
            // conversion.
            Assert.Equal(1m, pis.Cst);
            Assert.Equal(1.65m, pis.VPis);
            Assert.Equal(7.60m, cofins.VCofins);
            // Unlike the static readers above, ObterChaveNfeReferencia is called on an instance.
            // It must return the refNFe text unchanged.
            Assert.Equal("35190000000000000000550010000000021000000025", new FatFuncoesXmlModulo().ObterChaveNfeReferencia(doc));
        }

        [Fact]
        public void A_fulfillment_item_without_PIS_and_COFINS_groups_is_read_with_those_taxes_at_zero()
        {
            const string xml =
                "<nfeProc versao=\"4.00\" xmlns=\"http://www.portalfiscal.inf.br/nfe\"><NFe><infNFe versao=\"4.00\" Id=\"NFe35200000000000000000650010000000011000000010\">" +
                "<emit><enderEmit><cMun>3550308</cMun></enderEmit></emit>" +
                "<dest><enderDest><cMun>3304557</cMun></enderDest></dest>" +
                "<det nItem=\"1\"><prod><cProd>P-1</cProd><xProd>FILTRO</xProd><NCM>84212300</NCM><qCom>2.0000</qCom><vProd>50.00</vProd></prod><imposto>" +
                "<ICMS><ICMS00><orig>0</orig><CST>00</CST><modBC>3</modBC><vBC>50.00</vBC><pICMS>18.00</pICMS><vICMS>9.00</vICMS></ICMS00></ICMS>" +
                "</imposto></det></infNFe></NFe></nfeProc>";
            TNfeProc nota;
            using (var leitor = new StringReader(xml))
                nota = (TNfeProc)new XmlSerializer(typeof(TNfeProc)).Deserialize(leitor);

            // The only header value set is Operacao 5102, and the stock item model is empty. The
            // same document is passed both parsed and as its raw XML string.
            var item = new ExtrairDescricaoLivreNotaFiscal(new FatMovimentoCapaDadosModel { Operacao = 5102 })
                .ExtrairDescricaoLivreProdutoNotaFiscal(nota, new PecItemEstoqueCompletoModel(), xml, 0);

            Assert.Equal(50m, item.ValTotalNotaItem);
            // With no PIS or COFINS group in the item, the bases and values must come back as 0
            // and not null. The item total comes from vProd, which is 50.00.
            Assert.Equal(new decimal?[] { 0m, 0m, 0m, 0m }, new[] { item.BasePis, item.ValPis, item.BaseCofins, item.ValCofins });
        }

        [Theory]
        [InlineData("Item00", 0)]
        [InlineData("Item60", 60)]
        [InlineData("Item102", 102)]
        [InlineData("Item99", -1)]
        public void Tax_situation_code_comes_from_the_enum_name(string item, int esperado)
        {
            // The code is the number after "Item": Item00 gives 0 and Item102 gives 102. Item99
            // gives -1.
            Assert.Equal(esperado, FatFuncoesXmlModulo.RetornarCodigoTributacao(item));
        }
    }
}
