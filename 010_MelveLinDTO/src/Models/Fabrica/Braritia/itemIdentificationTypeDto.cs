using System.CodeDom.Compiler;
using System.Xml.Serialization;

namespace MelveLin.DTO.Models.Fabrica.Braritia;

// Esse código-fonte foi gerado automaticamente por wsdl, Version=4.8.3928.0.


[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cnh.capgemini.com/jobcard-dms/wsdl")]
public class itemIdentificationTypeDto {
    
    private string agencyCodeRoleField;
    
    private string itemIDField;
    
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string agencyCodeRole {
        get {
            return this.agencyCodeRoleField;
        }
        set {
            this.agencyCodeRoleField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string itemID {
        get {
            return this.itemIDField;
        }
        set {
            this.itemIDField = value;
        }
    }
}
