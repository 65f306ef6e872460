/*
 * Maps four values to the XML elements ambiente, numeroRecibo, incluirPDFGuias and
 * incluirArquivoPagamento, with Recibo written as numeroRecibo; null strings are left out of the
 * output.
 */
using System.Xml.Serialization;

namespace MelveLin.DTO.Models.Financeiro;

public class TConsLote_GNRE
{
    [XmlElement(ElementName = "ambiente")]
    public int Ambiente { get; set; }
    
    [XmlElement(ElementName = "numeroRecibo")]
    public string Recibo { get; set; }
    
    [XmlElement(ElementName = "incluirPDFGuias")]
    public string IncluirPDFGuias { get; set; }
    
    [XmlElement(ElementName = "incluirArquivoPagamento")]
    public string IncluirArquivoPagamento { get; set; }
}
