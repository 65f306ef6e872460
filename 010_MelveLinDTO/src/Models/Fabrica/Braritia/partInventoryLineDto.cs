using System.CodeDom.Compiler;
using System.Xml.Serialization;

namespace MelveLin.DTO.Models.Fabrica.Braritia;

// Esse código-fonte foi gerado automaticamente por wsdl, Version=4.8.3928.0.


[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cnh.capgemini.com/jobcard-dms/wsdl")]
public class partInventoryLineDto {
    
    private string[] binLocationField;
    
    private partyDto dealerPartyField;
    
    private partQuantityDto[] partQuantityField;
    
    private partsProductItemDto partsProductItemField;
    
    private string quantityAdjustmentDailyDescriptionField;
    
    [System.Xml.Serialization.XmlElementAttribute("binLocation", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)]
    public string[] binLocation {
        get {
            return this.binLocationField;
        }
        set {
            this.binLocationField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public partyDto dealerParty {
        get {
            return this.dealerPartyField;
        }
        set {
            this.dealerPartyField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute("partQuantity", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)]
    public partQuantityDto[] partQuantity {
        get {
            return this.partQuantityField;
        }
        set {
            this.partQuantityField = value;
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
    
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string quantityAdjustmentDailyDescription {
        get {
            return this.quantityAdjustmentDailyDescriptionField;
        }
        set {
            this.quantityAdjustmentDailyDescriptionField = value;
        }
    }
}
