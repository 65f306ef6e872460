/*
 * Extends SignedXml so that resolving a reference's "#id" target falls back to the element stored
 * in ElementoId when the base lookup returns null.
 */
using System.Security.Cryptography.Xml;
using System.Xml;

namespace MelveLin.Faturamento.Modulo.EFDReinf
{
    internal class SignedXmlWithId : SignedXml
    {
        public XmlElement ElementoId;

        public SignedXmlWithId(XmlDocument xml) : base(xml)
        {
        }

        public SignedXmlWithId(XmlElement xmlElement) : base(xmlElement)
        {
        }

        public override XmlElement GetIdElement(XmlDocument doc, string id)
        {
            XmlElement elem = base.GetIdElement(doc, id);

            // Any id the base lookup misses resolves to ElementoId, which is still null if the
            // caller never set it.
            if (elem == null)
                elem = ElementoId;

            return elem;
        }
    }
}
