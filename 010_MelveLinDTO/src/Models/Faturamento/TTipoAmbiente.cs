using System.Xml.Serialization;

namespace MelveLin.DTO.Models.Faturamento
{
    /// <summary>
    /// NF-e tpAmb: 1 = produção, 2 = homologação.
    /// </summary>
    public enum TTipoAmbiente
    {
        [XmlEnum("1")] Item1,
        [XmlEnum("2")] Item2
    }
}
