/*
 * Root of the BuscaRecall XML request: XmlSerializer writes Cabecalho and Filtro as child elements
 * named after the properties, and versao as an attribute on the root.
 */
using System.Xml.Serialization;

namespace MelveLin.DTO.Requests.Fabrica.DRARORO
{
    [XmlRoot("BuscaRecall", Namespace = "http://www.beltaro.com.br/")]
    [System.SerializableAttribute()]
    public class TBuscaRecall
    {
        public TCabecalho Cabecalho { get; set; }
        public TFiltroRecall Filtro { get; set; }

        [XmlAttribute]
        public string versao { get; set; }
    }
}
