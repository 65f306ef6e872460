using System.CodeDom.Compiler;
using System.Xml.Serialization;

namespace MelveLin.DTO.Models.Fabrica.Braritia;

// Esse código-fonte foi gerado automaticamente por wsdl, Version=4.8.3928.0.


[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cnh.capgemini.com/jobcard-dms/wsdl")]
public class partsProductItemDto {
    
    private string classCodeField;
    
    private string hazardousMaterialDescriptionField;
    
    private itemIdentificationGroupDto itemIdentificationGroupField;
    
    private bool materialHazardousField;

    private bool materialHazardousFieldSpecified;

    private int packageQuantityField;

    private bool packageQuantityFieldSpecified;

    private string partDescriptionsField;
    
    private string partManufacturerField;
    
    private string partNamesField;
    
    private string partTypeCodeField;
    
    private string uomCodeField;
    
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string classCode {
        get {
            return this.classCodeField;
        }
        set {
            this.classCodeField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string hazardousMaterialDescription {
        get {
            return this.hazardousMaterialDescriptionField;
        }
        set {
            this.hazardousMaterialDescriptionField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public itemIdentificationGroupDto itemIdentificationGroup {
        get {
            return this.itemIdentificationGroupField;
        }
        set {
            this.itemIdentificationGroupField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public bool materialHazardous {
        get {
            return this.materialHazardousField;
        }
        set {
            this.materialHazardousField = value;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool materialHazardousSpecified {
        get {
            return this.materialHazardousFieldSpecified;
        }
        set {
            this.materialHazardousFieldSpecified = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public int packageQuantity {
        get {
            return this.packageQuantityField;
        }
        set {
            this.packageQuantityField = value;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool packageQuantitySpecified {
        get {
            return this.packageQuantityFieldSpecified;
        }
        set {
            this.packageQuantityFieldSpecified = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string partDescriptions {
        get {
            return this.partDescriptionsField;
        }
        set {
            this.partDescriptionsField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string partManufacturer {
        get {
            return this.partManufacturerField;
        }
        set {
            this.partManufacturerField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string partNames {
        get {
            return this.partNamesField;
        }
        set {
            this.partNamesField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string partTypeCode {
        get {
            return this.partTypeCodeField;
        }
        set {
            this.partTypeCodeField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string uomCode {
        get {
            return this.uomCodeField;
        }
        set {
            this.uomCodeField = value;
        }
    }
}
