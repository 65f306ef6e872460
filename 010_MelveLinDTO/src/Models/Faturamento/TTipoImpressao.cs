using System.Xml.Serialization;

namespace MelveLin.DTO.Models.Faturamento
{
    /// <summary>
    /// NF-e tpImp: 0 = sem DANFE, 1 = retrato, 2 = paisagem, 3 = simplificado, 4 = DANFE NFC-e, 5 = NFC-e em mensagem eletrônica.
    /// </summary>
    public enum TTipoImpressao
    {
        [XmlEnum("0")] Item0,
        [XmlEnum("1")] Item1,
        [XmlEnum("2")] Item2,
        [XmlEnum("3")] Item3,
        [XmlEnum("4")] Item4,
        [XmlEnum("5")] Item5
    }
}
