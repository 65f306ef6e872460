using System.Xml.Serialization;

namespace MelveLin.DTO.Models.Faturamento
{
    /// <summary>
    /// NF-e tpNF: 0 = entrada, 1 = saída.
    /// </summary>
    public enum TTipoNota
    {
        [XmlEnum("0")] Item0,
        [XmlEnum("1")] Item1
    }
}
