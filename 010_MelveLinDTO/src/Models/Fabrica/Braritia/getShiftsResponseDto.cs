using System.CodeDom.Compiler;
using System.Xml.Serialization;

namespace MelveLin.DTO.Models.Fabrica.Braritia;

// Esse código-fonte foi gerado automaticamente por wsdl, Version=4.8.3928.0.


[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cnh.capgemini.com/jobcard-dms/wsdl")]
public class getShiftsResponseDto {
    
    private responseBaseDto responseField;
    
    private shiftDto[] shiftsField;
    
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public responseBaseDto response {
        get {
            return this.responseField;
        }
        set {
            this.responseField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute("shifts", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)]
    public shiftDto[] shifts {
        get {
            return this.shiftsField;
        }
        set {
            this.shiftsField = value;
        }
    }
}
