/*
 * Maps an XML RESPOSTA with an optional numeric STATUS and a MENSAGENS wrapper whose MENSAGEM
 * items pair a COMUNICACAOORIGEM text with an optional ERRO code. The nullable ints stay null when
 * their element is absent.
 */
using System.Xml.Serialization;

namespace MelveLin.DTO.Models.Financeiro.Integracao.Coaf
{
    [XmlType(TypeName = "RESPOSTA")]
    public class CoafResposta
    {
        [XmlElement(ElementName = "STATUS")]
        public int? Status { get; set; }

        [XmlArray(ElementName = "MENSAGENS"), XmlArrayItem(ElementName = "MENSAGEM")]
        public MensagemResposta[] Mensagens { get; set; }
    }

    public class MensagemResposta
    {
        [XmlElement(ElementName = "COMUNICACAOORIGEM")]
        public string ComunicacaoOrigem { get; set; }

        [XmlElement(ElementName = "ERRO")]
        public int? Erro { get; set; }
    }
}
