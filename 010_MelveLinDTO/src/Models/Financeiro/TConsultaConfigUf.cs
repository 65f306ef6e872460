/*
 * Serializes ambiente, uf and receita as XML elements; Receita is a string here, while
 * GnreConfigUfBodyModel holds it as int?.
 */
using System.Xml.Serialization;

namespace MelveLin.DTO.Models.Financeiro;

public class TConsultaConfigUf
{
    [XmlElement(ElementName = "ambiente")]
    public int Ambiente { get; set; }

    [XmlElement(ElementName = "uf")]
    public string UF { get; set; }

    [XmlElement(ElementName = "receita")]
    public string Receita { get; set; }
}
