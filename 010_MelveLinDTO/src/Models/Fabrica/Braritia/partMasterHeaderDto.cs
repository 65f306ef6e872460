using System.CodeDom.Compiler;
using System.Xml.Serialization;

namespace MelveLin.DTO.Models.Fabrica.Braritia;

// Esse código-fonte foi gerado automaticamente por wsdl, Version=4.8.3928.0.


[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cnh.capgemini.com/jobcard-dms/wsdl")]
public class partMasterHeaderDto {
    
    private System.DateTime documentDateTimeField;

    private bool documentDateTimeFieldSpecified;

    private documentIdentificationGroupDto documentIdentificationGroupField;
    
    private string partMasterCountryCodeField;

    private System.DateTime partMasterEffectiveDateField;

    private bool partMasterEffectiveDateFieldSpecified;

    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public System.DateTime documentDateTime {
        get {
            return this.documentDateTimeField;
        }
        set {
            this.documentDateTimeField = value;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool documentDateTimeSpecified {
        get {
            return this.documentDateTimeFieldSpecified;
        }
        set {
            this.documentDateTimeFieldSpecified = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public documentIdentificationGroupDto documentIdentificationGroup {
        get {
            return this.documentIdentificationGroupField;
        }
        set {
            this.documentIdentificationGroupField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string partMasterCountryCode {
        get {
            return this.partMasterCountryCodeField;
        }
        set {
            this.partMasterCountryCodeField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public System.DateTime partMasterEffectiveDate {
        get {
            return this.partMasterEffectiveDateField;
        }
        set {
            this.partMasterEffectiveDateField = value;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool partMasterEffectiveDateSpecified {
        get {
            return this.partMasterEffectiveDateFieldSpecified;
        }
        set {
            this.partMasterEffectiveDateFieldSpecified = value;
        }
    }
}
