using System.CodeDom.Compiler;
using System.Xml.Serialization;

namespace MelveLin.DTO.Models.Fabrica.Braritia;

// Esse código-fonte foi gerado automaticamente por wsdl, Version=4.8.3928.0.


[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cnh.capgemini.com/jobcard-dms/wsdl")]
public class supersededPartDetailDto {
    
    private string itemDescriptionField;
    
    private string manufacturerNameField;
    
    private string manufacturerPartCodeField;
    
    private bool multipartSessionField;
    
    private string partNumberIdField;
    
    private int partQuantityField;

    private bool partQuantityFieldSpecified;

    private System.DateTime superSessionDateField;

    private bool superSessionDateFieldSpecified;

    private string supersedingPartNumberIdField;
    
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string itemDescription {
        get {
            return this.itemDescriptionField;
        }
        set {
            this.itemDescriptionField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string manufacturerName {
        get {
            return this.manufacturerNameField;
        }
        set {
            this.manufacturerNameField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string manufacturerPartCode {
        get {
            return this.manufacturerPartCodeField;
        }
        set {
            this.manufacturerPartCodeField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public bool multipartSession {
        get {
            return this.multipartSessionField;
        }
        set {
            this.multipartSessionField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string partNumberId {
        get {
            return this.partNumberIdField;
        }
        set {
            this.partNumberIdField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public int partQuantity {
        get {
            return this.partQuantityField;
        }
        set {
            this.partQuantityField = value;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool partQuantitySpecified {
        get {
            return this.partQuantityFieldSpecified;
        }
        set {
            this.partQuantityFieldSpecified = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public System.DateTime superSessionDate {
        get {
            return this.superSessionDateField;
        }
        set {
            this.superSessionDateField = value;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool superSessionDateSpecified {
        get {
            return this.superSessionDateFieldSpecified;
        }
        set {
            this.superSessionDateFieldSpecified = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string supersedingPartNumberId {
        get {
            return this.supersedingPartNumberIdField;
        }
        set {
            this.supersedingPartNumberIdField = value;
        }
    }
}
