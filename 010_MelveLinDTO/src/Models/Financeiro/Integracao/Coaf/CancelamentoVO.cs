/*
 * Describes the XML shape of a cancellation batch for XmlSerializer. A LOTECANCELAMENTO holds one
 * OCORRENCIAS element, which carries an ID attribute and one OCORRENCIA child per item. The
 * MaxLength limits apply only when a DataAnnotations validator runs, and they let a null string
 * pass.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;

namespace MelveLin.DTO.Models.Financeiro.Integracao.Coaf
{
    [XmlType(TypeName = "LOTECANCELAMENTO")]
    public class LoteCancelamento
    {
        [XmlElement(ElementName = "OCORRENCIAS")]
        public OcorrenciasCancelamento Ocorrencias { get; set; }

    }

    public class OcorrenciasCancelamento
    {
        [XmlAttribute(AttributeName = "ID")]
        [MaxLength(27, ErrorMessage = "O campo {0} aceita no máximo 27 caracteres.")]
        public string Id { get; set; }

        /// <summary>
        /// XmlElement on a List writes each item as a sibling OCORRENCIA element with no wrapper
        /// around them, and a null list writes none.
        /// </summary>
        [XmlElement(ElementName = "OCORRENCIA")]
        public List<OcorrenciaCancelamento> Ocorrencia { get; set; }
    }

    public class OcorrenciaCancelamento
    {
        [XmlElement(ElementName = "NUMEROORIGEM")]
        [MaxLength(80, ErrorMessage = "O campo {0} aceita no máximo 80 caracteres.")]
        public string NumeroOrigem { get; set; }

        /// <summary>
        /// The type is a non-nullable long, so an absent NUMEROCOAF reads as 0.
        /// </summary>
        [XmlElement(ElementName = "NUMEROCOAF")]
        public long NumeroCoaf { get; set; }

        [XmlElement(ElementName = "AUTENTICACAO")]
        [MaxLength(32, ErrorMessage = "O campo {0} aceita no máximo 32 caracteres.")]
        public string Autenticacao { get; set; }

        [XmlElement(ElementName = "MOTIVO")]
        [MaxLength(1024, ErrorMessage = "O campo {0} aceita no máximo 1024 caracteres.")]
        public string Motivo { get; set; }
    }
}
