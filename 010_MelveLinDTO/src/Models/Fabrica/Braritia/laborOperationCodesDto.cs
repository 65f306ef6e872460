namespace MelveLin.DTO.Models.Fabrica.Braritia
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cnh.capgemini.com/jobcard-dms/wsdl")]
    public class laborOperationCodesDto {
        
        private componentCodeGroupDto[] componentCodeGroupsField;
        
        private componentGroupDto[] componentGroupsField;
        
        private laborOperationLocationGroupDto[] laborOperationLocationGroupsField;
        
        private majorGroupDto[] majorGroupsField;
        
        [System.Xml.Serialization.XmlElementAttribute("componentCodeGroups", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)]
        public componentCodeGroupDto[] componentCodeGroups {
            get {
                return this.componentCodeGroupsField;
            }
            set {
                this.componentCodeGroupsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("componentGroups", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)]
        public componentGroupDto[] componentGroups {
            get {
                return this.componentGroupsField;
            }
            set {
                this.componentGroupsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("laborOperationLocationGroups", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)]
        public laborOperationLocationGroupDto[] laborOperationLocationGroups {
            get {
                return this.laborOperationLocationGroupsField;
            }
            set {
                this.laborOperationLocationGroupsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("majorGroups", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)]
        public majorGroupDto[] majorGroups {
            get {
                return this.majorGroupsField;
            }
            set {
                this.majorGroupsField = value;
            }
        }
    }
}
