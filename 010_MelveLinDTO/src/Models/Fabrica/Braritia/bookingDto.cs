using System.CodeDom.Compiler;
using System.Xml.Serialization;

namespace MelveLin.DTO.Models.Fabrica.Braritia;

// Esse código-fonte foi gerado automaticamente por wsdl, Version=4.8.3928.0.


[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cnh.capgemini.com/jobcard-dms/wsdl")]
public class bookingDto {
    
    private long djcIdField;

    private bool djcIdFieldSpecified;

    private string dmsIdField;
    
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public long djcId {
        get {
            return this.djcIdField;
        }
        set {
            this.djcIdField = value;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool djcIdSpecified {
        get {
            return this.djcIdFieldSpecified;
        }
        set {
            this.djcIdFieldSpecified = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string dmsId {
        get {
            return this.dmsIdField;
        }
        set {
            this.dmsIdField = value;
        }
    }
}
