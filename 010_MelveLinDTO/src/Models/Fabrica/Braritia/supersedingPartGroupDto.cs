using System.CodeDom.Compiler;
using System.Xml.Serialization;

namespace MelveLin.DTO.Models.Fabrica.Braritia;

// Esse código-fonte foi gerado automaticamente por wsdl, Version=4.8.3928.0.


[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cnh.capgemini.com/jobcard-dms/wsdl")]
public class supersedingPartGroupDto {
    
    private supersededPartDetailDto[] supersededPartDetailField;
    
    private supersededPartDetailDto[] supersedingPartDetailField;
    
    [System.Xml.Serialization.XmlElementAttribute("supersededPartDetail", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)]
    public supersededPartDetailDto[] supersededPartDetail {
        get {
            return this.supersededPartDetailField;
        }
        set {
            this.supersededPartDetailField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute("supersedingPartDetail", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)]
    public supersededPartDetailDto[] supersedingPartDetail {
        get {
            return this.supersedingPartDetailField;
        }
        set {
            this.supersedingPartDetailField = value;
        }
    }
}
