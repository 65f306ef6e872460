using System.CodeDom.Compiler;
using System.Xml.Serialization;

namespace MelveLin.DTO.Models.Fabrica.Braritia;

// Esse código-fonte foi gerado automaticamente por wsdl, Version=4.8.3928.0.


[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cnh.capgemini.com/jobcard-dms/wsdl")]
public class getPartsMasterResponseDto {
    
    private partMasterHeaderDto partMasterHeaderField;
    
    private partMasterLineDto[] partMasterLineField;
    
    private responseBaseDto responseField;
    
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public partMasterHeaderDto partMasterHeader {
        get {
            return this.partMasterHeaderField;
        }
        set {
            this.partMasterHeaderField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute("partMasterLine", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)]
    public partMasterLineDto[] partMasterLine {
        get {
            return this.partMasterLineField;
        }
        set {
            this.partMasterLineField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public responseBaseDto response {
        get {
            return this.responseField;
        }
        set {
            this.responseField = value;
        }
    }
}
