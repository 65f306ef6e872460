/*
 * Deserialises a minimal authorised CT-e with XmlSerializer into the cteProc schema classes. It
 * then checks the number and series, the issuer's CNPJ read through the choice element, the total
 * service value, and the single normal-content item.
 */
using System.IO;
using System.Xml.Serialization;
using MelveLin.DTO.Models.Faturamento.SchemaCte_v400.procCTe;
using Xunit;

namespace MelveLin.Tests.Faturamento
{
    /// <summary>
    /// Reading an authorised CT-e (cteProc 4.00) into the schema classes that FatImportaCTeModulo imports from.
    /// </summary>
    public class CTeXmlTests
    {
        [Fact]
        public void CteProc_reads_number_issuer_choice_service_value_and_normal_content()
        {
            const string xml =
                "<cteProc versao=\"4.00\" xmlns=\"http://www.portalfiscal.inf.br/cte\"><CTe><infCte versao=\"4.00\" Id=\"CTe35200000000000000000570010000001231000001230\">" +
                "<ide><serie>1</serie><nCT>123</nCT></ide>" +
                "<emit><CNPJ>11222333000181</CNPJ><IE>123456789</IE><xNome>TRANSPORTES</xNome></emit>" +
                "<vPrest><vTPrest>150.75</vTPrest></vPrest>" +
                "<infCTeNorm></infCTeNorm>" +
                "</infCte></CTe></cteProc>";

            using var leitor = new StringReader(xml);
            // The root element name and namespace must match those declared on the cteProc class,
            // or Deserialize throws InvalidOperationException.
            var cte = (cteProc)new XmlSerializer(typeof(cteProc)).Deserialize(leitor);

            var inf = cte.CTe.infCte;
            Assert.Equal(("123", "1"), (inf.ide.nCT, inf.ide.serie));
            // CNPJ and CPF share the Item property, and ItemElementName records which of the two
            // elements was present.
            Assert.Equal(("11222333000181", ItemChoiceTypeCNPJCPF.CNPJ), (inf.emit.Item, inf.emit.ItemElementName));
            // The value stays the text 150.75; the schema class does not parse it into a number.
            Assert.Equal("150.75", inf.vPrest.vTPrest);
            Assert.IsType<TCTeInfCteInfCTeNorm>(Assert.Single(inf.Items));
        }
    }
}
