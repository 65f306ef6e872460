using System.Xml.Serialization;

namespace MelveLin.DTO.Models.Faturamento
{
    /// <summary>
    /// NF-e tpEmis: 1 = normal, 2 to 7 = contingência, 9 = contingência off-line NFC-e.
    /// </summary>
    public enum TFormaEmissao
    {
        [XmlEnum("1")] Item1,
        [XmlEnum("2")] Item2,
        [XmlEnum("3")] Item3,
        [XmlEnum("4")] Item4,
        [XmlEnum("5")] Item5,
        [XmlEnum("6")] Item6,
        [XmlEnum("7")] Item7,
        [XmlEnum("9")] Item9
    }
}
