using System.CodeDom.Compiler;
using System.Xml.Serialization;

namespace MelveLin.DTO.Models.Fabrica.Braritia;

// Esse código-fonte foi gerado automaticamente por wsdl, Version=4.8.3928.0.


[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cnh.capgemini.com/jobcard-dms/wsdl")]
public class getPageNumberResponseDto {
    
    private int pageNumberField;

    private bool pageNumberFieldSpecified;

    private responseBaseDto responseField;
    
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public int pageNumber {
        get {
            return this.pageNumberField;
        }
        set {
            this.pageNumberField = value;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool pageNumberSpecified {
        get {
            return this.pageNumberFieldSpecified;
        }
        set {
            this.pageNumberFieldSpecified = value;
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
