/*
 * Maps an XML RESPOSTA receipt for XmlSerializer. It has an optional STATUS and a MENSAGENS
 * element, modeled as its own class, whose repeated MENSAGEM children each carry origin, number,
 * authentication, value and status.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace MelveLin.DTO.Models.Financeiro.Integracao.Coaf
{
    [XmlType(TypeName = "RESPOSTA")]
    public class CoafReciboResposta
    {
        [XmlElement(ElementName = "STATUS")]
        public int? Status { get; set; }

        [XmlElement(ElementName = "MENSAGENS")]
        public MensagensReciboResposta Mensagens { get; set; }
    }

    [XmlType(TypeName = "MENSAGENS")]
    public class MensagensReciboResposta
    {
        [XmlElement(ElementName = "MENSAGEM")]
        public List<MensagemReciboResposta> Mensagem { get; set; }
    }
    public class MensagemReciboResposta
    {
        /// <summary>
        /// NumeroOrigem reads the COMUNICACAOORIGEM element, not a NUMEROORIGEM element.
        /// </summary>
        [XmlElement(ElementName = "COMUNICACAOORIGEM")]
        public string NumeroOrigem { get; set; }

        [XmlElement(ElementName = "NUMEROCOAF")]
        public long NumeroCoaf { get; set; }

        [XmlElement(ElementName = "AUTENTICACAO")]
        public string Autenticacao { get; set; }

        /// <summary>
        /// VALOR must be whole-number text, because text with a decimal point makes deserialization
        /// throw. An absent element leaves 0.
        /// </summary>
        [XmlElement(ElementName = "VALOR")]
        public long Valor { get; set; }

        [XmlElement(ElementName = "STATUS")]
        public string Status { get; set; }
    }
}
