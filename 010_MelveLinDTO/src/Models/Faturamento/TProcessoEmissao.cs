using System.Xml.Serialization;

namespace MelveLin.DTO.Models.Faturamento
{
    /// <summary>
    /// NF-e procEmi: 0 = aplicativo do contribuinte, 1 = avulsa pelo Fisco, 2 = avulsa pelo site do Fisco, 3 = aplicativo do Fisco.
    /// </summary>
    public enum TProcessoEmissao
    {
        [XmlEnum("0")] Item0,
        [XmlEnum("1")] Item1,
        [XmlEnum("2")] Item2,
        [XmlEnum("3")] Item3
    }
}
