namespace MelveLin.Faturamento.Models.Belrorix
{
    /// <summary>
    /// Root of the BELRORIX export-declaration file (SPED records 1100/1105): one ide per branch.
    /// No element name is given, so the root element is read under the class name.
    /// </summary>
    [System.Serializable]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    public class InfSped
    {

        private InfSpedIde[] ideField;

        [System.Xml.Serialization.XmlElementAttribute("ide")]
        public InfSpedIde[] ide
        {
            get
            {
                return ideField;
            }
            set
            {
                ideField = value;
            }
        }
    }
}
