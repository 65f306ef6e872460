using System.Xml.Serialization;

namespace MelveLin.DTO.Models.Faturamento
{
    /// <summary>
    /// NF-e modFrete: 0 = emitente, 1 = destinatário, 2 = terceiros, 3 = próprio remetente, 4 = próprio destinatário, 9 = sem frete.
    /// </summary>
    public enum ModalidadeFrete
    {
        [XmlEnum("0")] Item0,
        [XmlEnum("1")] Item1,
        [XmlEnum("2")] Item2,
        [XmlEnum("3")] Item3,
        [XmlEnum("4")] Item4,
        [XmlEnum("9")] Item9
    }
}
