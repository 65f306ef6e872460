using System.CodeDom.Compiler;
using System.Xml.Serialization;

namespace MelveLin.DTO.Models.Fabrica.Braritia;

// Esse código-fonte foi gerado automaticamente por wsdl, Version=4.8.3928.0.


[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cnh.capgemini.com/jobcard-dms/wsdl")]
public class partMasterLineDto {
    
    private string alternateItemIdField;
    
    private string brandField;
    
    private string firstModelYearField;
    
    private int itemQuantityField;

    private bool itemQuantityFieldSpecified;

    private string lastModelYearField;
    
    private string manufacturerPartCodeField;
    
    private int packageQuantityField;

    private bool packageQuantityFieldSpecified;

    private string partChangeStatusField;
    
    private string partManufacturerField;
    
    private string partManufacturerBrandField;
    
    private pricingDto[] partMasterPricingField;
    
    private partsProductItemDto partsProductItemField;
    
    private supersedingPartGroupDto[] supersedingPartGroupField;
    
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string alternateItemId {
        get {
            return this.alternateItemIdField;
        }
        set {
            this.alternateItemIdField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string brand {
        get {
            return this.brandField;
        }
        set {
            this.brandField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string firstModelYear {
        get {
            return this.firstModelYearField;
        }
        set {
            this.firstModelYearField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public int itemQuantity {
        get {
            return this.itemQuantityField;
        }
        set {
            this.itemQuantityField = value;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool itemQuantitySpecified {
        get {
            return this.itemQuantityFieldSpecified;
        }
        set {
            this.itemQuantityFieldSpecified = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string lastModelYear {
        get {
            return this.lastModelYearField;
        }
        set {
            this.lastModelYearField = value;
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
    public string partChangeStatus {
        get {
            return this.partChangeStatusField;
        }
        set {
            this.partChangeStatusField = value;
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
    public string partManufacturerBrand {
        get {
            return this.partManufacturerBrandField;
        }
        set {
            this.partManufacturerBrandField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute("partMasterPricing", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)]
    public pricingDto[] partMasterPricing {
        get {
            return this.partMasterPricingField;
        }
        set {
            this.partMasterPricingField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public partsProductItemDto partsProductItem {
        get {
            return this.partsProductItemField;
        }
        set {
            this.partsProductItemField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute("supersedingPartGroup", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)]
    public supersedingPartGroupDto[] supersedingPartGroup {
        get {
            return this.supersedingPartGroupField;
        }
        set {
            this.supersedingPartGroupField = value;
        }
    }
}
