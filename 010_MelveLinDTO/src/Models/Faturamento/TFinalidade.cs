using System.Xml.Serialization;

namespace MelveLin.DTO.Models.Faturamento
{
    /// <summary>
    /// NF-e finNFe: 1 = normal, 2 = complementar, 3 = ajuste, 4 = devolução.
    /// </summary>
    public enum TFinalidade
    {
        [XmlEnum("1")] Item1,
        [XmlEnum("2")] Item2,
        [XmlEnum("3")] Item3,
        [XmlEnum("4")] Item4
    }
}
