using System.Text.Json.Serialization;
using Newtonsoft.Json;
using JsonIgnoreAttribute = Newtonsoft.Json.JsonIgnoreAttribute;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    /// <summary>
    /// Representação de um item da Proposta de Mercúrio
    /// </summary>
    public class QuoteDetailDto
    {
        /// <summary>
        /// Preço unitário do item
        /// </summary>
        [JsonPropertyName("pricePerUnit")]
        public CustomMoney? PricePerUnit { get; set; }
        /// <summary>
        /// Versão em Double do preço unitário do item
        /// </summary>
        [JsonIgnore]
        public double? PricePerUnitDouble 
        { 
            // Reads zero rather than null when the price object or its Value is missing, so
            // callers never see null here even though the type allows it.
            get { return PricePerUnit?.Value ?? 0.0; }
            // Always leaves PricePerUnit non-null, even when assigning null, so the serialized
            // item then carries a price object.
            set 
            {
                // Creates the money object before writing Value, because the setter must work on a
                // freshly deserialized item with no price.
                if (this.PricePerUnit is null)
                    this.PricePerUnit = new CustomMoney();  
                // A null, zero or negative value is stored as 0.0; for example -15.5 and null both
                // become 0.0, while 120.0 is kept as is.
                if (value as double? > 0.0)               
                    this.PricePerUnit.Value = value; 
                else 
                    this.PricePerUnit.Value = 0.0;
            }
        }
        /// <summary>
        /// Identificador da cor selecionada na Proposta de Mercúrio
        /// </summary>
        [JsonPropertyName("smColorId")]
        public ModuleProductsAutomotiveColorsEntityReference? SmColorId { get; set; }
        /// <summary>
        /// Identificador em string da cor selecionada na Proposta de Mercúrio
        /// </summary>
        [JsonIgnore]
        public string SmColorIdString 
        {
            // Returns null when there is no color reference; when the reference exists but its Id
            // is null, the nullable Guid ToString gives an empty string.
            get 
            { 
                return SmColorId?.Id.ToString(); 
            }
            // Always creates the color reference, so even an empty assignment leaves a non-null
            // SmColorId carrying Guid.Empty.
            set 
            {
                if(this.SmColorId is null)
                    this.SmColorId = new ModuleProductsAutomotiveColorsEntityReference(); 
                    
                // Blank or whitespace input maps to Guid.Empty rather than null; text that is not
                // a valid Guid throws FormatException from the Guid constructor.
                if (!string.IsNullOrWhiteSpace(value))
                    this.SmColorId.Id = new Guid(value);
                else
                    this.SmColorId.Id = Guid.Empty;
            }                
        }
        /// <summary>
        /// Descrição de item da Proposta de Mercúrio
        /// </summary>
        [JsonPropertyName("productDescription")]
        public string? ProductDescription { get; set; }
        /// <summary>
        /// Quantidade de produtos do item da Proposta de Mercúrio
        /// </summary>
        [JsonPropertyName("quantity")]
        public double? Quantity { get; set; }
        /// <summary>
        /// Número do pedido de venda no item da Proposta de Mercúrio
        /// </summary>
        [JsonPropertyName("smOrderNumber")]
        public int? SmOrderNumber { get; set; }
        /// <summary>
        /// Descrição do veículo de item da Proposta de Mercúrio
        /// </summary>
        [JsonPropertyName("smDescricaoVeiculo")]
        public string? SmDescricaoVeiculo { get; set; }
        /// <summary>
        /// Identificador do item da Proposta de Mercúrio
        /// </summary>
        [JsonPropertyName("quoteDetailId")]
        public Guid? QuoteDetailId { get; set; }
        /// <summary>
        /// Versão em string do Identificador do item da Proposta de Mercúrio
        /// </summary>
        [JsonIgnore]
        public string? QuoteDetailIdString 
        {
            // QuoteDetailId is a nullable Guid, so when it is null this returns an empty string
            // rather than null.
            get 
            {
                return QuoteDetailId.ToString(); 
            }
            // Blank input stores Guid.Empty, not null, so after a round trip through this property
            // an unset id becomes an all-zero Guid.
            set 
            {
                if (!string.IsNullOrWhiteSpace(value))
                    this.QuoteDetailId = new Guid(value);
                else
                    this.QuoteDetailId = Guid.Empty;
            }
        }
        /// <summary>
        /// Baumuster do item da Proposta de Mercúrio
        /// </summary>
        [JsonPropertyName("smBaumuster")]
        public string? SmBaumuster { get; set; }
        /// <summary>
        /// Data de Entrega do item da Proposta de Mercúrio
        /// </summary>
        [JsonPropertyName("smDeliveryDate")]
        public string? SmDeliveryDate { get; set; }
        /// <summary>
        /// Taxa de ativação do item da Proposta de Mercúrio
        /// </summary>
        [JsonPropertyName("smFeetboardActivationTax")]
        public CustomMoney? SmFeetboardActivationTax { get; set; }
        /// <summary>
        /// Versão em double da Taxa de ativação do item da Proposta de Mercúrio
        /// </summary>
        [JsonIgnore]
        public double? SmFeetboardActivationTaxDouble { get; set; }
        /// <summary>
        /// Codigo interno do item da Proposta de Mercúrio
        /// </summary>
        [JsonPropertyName("smFiname")]
        public string? SmFiname { get; set; }
        /// <summary>
        /// Observação do item da Proposta de Mercúrio
        /// </summary>
        [JsonPropertyName("smFleetboardNotes")]
        public string? SmFleetboardNotes { get; set; }
        /// <summary>
        /// Unidade do item da Proposta de Mercúrio
        /// </summary>
        [JsonPropertyName("smUnidadePadrao")]
        public string? SmUnidadePadrao { get; set; }
        /// <summary>
        /// Valor total de serviço do item da Proposta de Mercúrio
        /// </summary>
        [JsonPropertyName("smFleetboardTotalValue")]
        public CustomMoney? SmFleetboardTotalValue { get; set; }
        /// <summary>
        /// Versão em double do Valor total de serviço do item da Proposta de Mercúrio
        /// </summary>
        [JsonIgnore]
        public double SmFleetboardTotalValueDouble { get; set; }
        /// <summary>
        /// Vigência da cobertura do serviço da Proposta de Mercúrio
        /// </summary>
        [JsonPropertyName("smFleetboardValidity")]
        public int? SmFleetboardValidity { get; set; }
        /// <summary>
        /// Valor da cobertura do serviço da Proposta de Mercúrio
        /// </summary>
        [JsonPropertyName("smFleetboardValue")]
        public CustomMoney? SmFleetboardValue { get; set; }
        /// <summary>
        /// Versão em double do Valor da cobertura do serviço da Proposta de Mercúrio
        /// </summary>
        [JsonIgnore]
        public double? SmFleetboardValueDouble { get; set; }
        /// <summary>
        /// Cuusto total de frete do item da Proposta de Mercúrio
        /// </summary>
        [JsonPropertyName("smFreight")]
        public CustomMoney? SmFreight { get; set; }
        /// <summary>
        /// Versão em double do Cuusto total de frete do item da Proposta de Mercúrio
        /// </summary>
        [JsonIgnore]
        public double? SmFreightDouble 
        { 
            // Same contract as PricePerUnitDouble: a missing freight object reads as 0.0.
            get { return SmFreight?.Value ?? 0.0; }
            // Always creates SmFreight, and clamps null or non-positive values to 0.0 before
            // storing them.
            set 
            {
                if (this.SmFreight is null)
                    this.SmFreight = new CustomMoney();  
                // The "as double?" cast is a no-op on a double?; a null value compares false, so
                // it lands in the 0.0 branch.
                if (value as double? > 0.0)               
                    this.SmFreight.Value = value; 
                else 
                    this.SmFreight.Value = 0.0;
            }
        }
        /// <summary>
        /// Observação do frete do item da Proposta de Mercúrio
        /// </summary>
        [JsonPropertyName("smFreightNotes")]
        public string? SmFreightNotes { get; set; }
        /// <summary>
        /// Valor de ICMS do item da Proposta de Mercúrio
        /// </summary>
        [JsonPropertyName("smICMS")]
        public double? SmICMS { get; set; }
        /// <summary>
        /// Valor de IPI do item da Proposta de Mercúrio
        /// </summary>
        [JsonPropertyName("smIPI")]
        public string? SmIPI { get; set; }
        /// <summary>
        /// Marca caso tenha uma data multiplas nas entregas do item da Proposta de Mercúrio
        /// </summary>
        [JsonPropertyName("smIsMultiDeliveryDate")]
        public bool? SmIsMultiDeliveryDate { get; set; }
        /// <summary>
        /// Observação do Plano de Manutenção do item da Proposta de Mercúrio
        /// </summary>
        [JsonPropertyName("smMaintenancePlanNotes")]
        public string? SmMaintenancePlanNotes { get; set; }
        /// <summary>
        /// Período do Plano de Manutenção do item da Proposta de Mercúrio
        /// </summary>
        [JsonPropertyName("smMaintenancePlanPeriod")]
        public int? SmMaintenancePlanPeriod { get; set; }
        /// <summary>
        /// Valor do Plano de Manutenção do item da Proposta de Mercúrio
        /// </summary>
        [JsonPropertyName("smMaintenancePlanValue")]
        public CustomMoney? SmMaintenancePlanValue { get; set; }
        /// <summary>
        /// Versão em double do Valor do Plano de Manutenção do item da Proposta de Mercúrio
        /// </summary>
        [JsonIgnore]
        public double? SmMaintenancePlanValueDouble { get; set; }
        /// <summary>
        /// Quilometragem do item da Proposta de Mercúrio
        /// </summary>
        [JsonPropertyName("smMileage")]
        public int? SmMileage { get; set; }
        /// <summary>
        /// Codigo sequencial do item da Proposta de Mercúrio
        /// </summary>
        [JsonPropertyName("smSequentialCode")]
        public string? SmSequentialCode { get; set; }
        /// <summary>
        /// Observação da condição de Pagamento do item da Proposta de Mercúrio
        /// </summary>
        [JsonPropertyName("smPaymentConditionsNotes")]
        public string? SmPaymentConditionsNotes { get; set; }
        /// <summary>
        /// Imposto do item da Proposta de Mercúrio
        /// </summary>
        [JsonPropertyName("tax")]
        public CustomMoney? Tax { get; set; }
        /// <summary>
        /// Versão em double do Imposto do item da Proposta de Mercúrio
        /// </summary>
        [JsonIgnore]
        public double? TaxDouble { get; set; }
        /// <summary>
        /// Desconto por volume do item da Proposta de Mercúrio
        /// </summary>
        [JsonPropertyName("volumeDiscountAmount")]
        public CustomMoney? VolumeDiscountAmount { get; set; }
        /// <summary>
        /// Versão em double de desconto por volume do item da Proposta de Mercúrio
        /// </summary>
        [JsonIgnore]
        public double? VolumeDiscountAmountDouble { get; set; }
        /// <summary>
        /// Identificador do produto item da Proposta de Mercúrio
        /// </summary>
        [JsonPropertyName("produtoTrackingId")]
        public Guid? ProdutoTrackingId { get; set; }
        /// <summary>
        /// Identificador em string do produto item da Proposta de Mercúrio
        /// </summary>
        [JsonIgnore]
        public string? ProdutoTrackingIdString { get; set; }
        /// <summary>
        /// Identificador da familia item da Proposta de Mercúrio
        /// </summary>
        [JsonPropertyName("smFamilyId")]
        public ModuleProductsAutomotiveFamiliesEntityReference? SmFamilyId { get; set; }
        /// <summary>
        /// Identificador em string da familia item da Proposta de Mercúrio
        /// </summary>
        [JsonIgnore]
        public string? SmFamilyIdString
        {
            // Null when the family reference is absent, empty when the reference exists with a
            // null Id.
            get
            {
                return SmFamilyId?.Id.ToString();
            }
            // Creates the family reference on any assignment; blank input stores Guid.Empty, and
            // invalid text throws FormatException.
            set
            {
                if (this.SmFamilyId is null)
                    this.SmFamilyId = new ModuleProductsAutomotiveFamiliesEntityReference();

                if (!string.IsNullOrWhiteSpace(value))
                    this.SmFamilyId.Id = new Guid(value);
                else
                    this.SmFamilyId.Id = Guid.Empty;
            }
        }
        /// <summary>
        /// Identificador do model item da Proposta de Mercúrio
        /// </summary>
        [JsonPropertyName("smModelId")]
        public ModuleProductsAutomotiveModelsEntityReference? SmModelId { get; set; }
        /// <summary>
        /// Identificador em string do model item da Proposta de Mercúrio
        /// </summary>
        [JsonIgnore]
        public string? SmModelIdString
        {
            // Null when the model reference is absent, empty when the reference exists with a null
            // Id.
            get
            {
                return SmModelId?.Id.ToString();
            }
            // Creates the model reference on any assignment; blank input stores Guid.Empty, and
            // invalid text throws FormatException.
            set
            {
                if (this.SmModelId is null)
                    this.SmModelId = new ModuleProductsAutomotiveModelsEntityReference();

                if (!string.IsNullOrWhiteSpace(value))
                    this.SmModelId.Id = new Guid(value);
                else
                    this.SmModelId.Id = Guid.Empty;
            }
        }
        /// <summary>
        /// Identificador da serie item da Proposta de Mercúrio
        /// </summary>
        [JsonPropertyName("smSerieId")]
        public ModuleProductsAutomotiveSeriesEntityReference? SmSerieId { get; set; }
        /// <summary>
        /// Identificador em string da series item da Proposta de Mercúrio
        /// </summary>
        [JsonIgnore]
        public string? SmSerieIdString
        {
            // Null when the series reference is absent, empty when the reference exists with a
            // null Id.
            get
            {
                return SmSerieId?.Id.ToString();
            }
            // Creates the series reference on any assignment; blank input stores Guid.Empty, and
            // invalid text throws FormatException.
            set
            {
                if (this.SmSerieId is null)
                    this.SmSerieId = new ModuleProductsAutomotiveSeriesEntityReference();

                if (!string.IsNullOrWhiteSpace(value))
                    this.SmSerieId.Id = new Guid(value);
                else
                    this.SmSerieId.Id = Guid.Empty;
            }
        }
        /// <summary>
        /// Status da venda do item da Proposta de Mercúrio
        /// <para>Sold = Vendido<br/>
        ///        NotSold = Não Vendido<br/>
        ///        InProcess = Em processo</para>
        /// </summary>
        [JsonIgnore]
        public string? Status { get; set; }
    }

    /// <summary>
    /// Name/id pair as the quote JSON carries it; the string properties of QuoteDetailDto read and
    /// write only the id.
    /// </summary>
    public class ModuleProductsAutomotiveColorsEntityReference{
        /// <summary>
        /// Descrição de cor do item da Proposta de Mercúrio
        /// </summary>
        [JsonPropertyName("name")]
        public string? Name { get; set; } 
        /// <summary>
        /// Identificador da cor do item da Proposta de Mercúrio
        /// </summary>
        [JsonPropertyName("id")]
        public Guid? Id { get; set; } 
    }

    /// <summary>
    /// Name/id pair for the product family reference in the quote JSON.
    /// </summary>
    public class ModuleProductsAutomotiveFamiliesEntityReference{
        /// <summary>
        /// Descrição de familia do item da Proposta de Mercúrio
        /// </summary>
        [JsonPropertyName("name")]
        public string? Name { get; set; } 
        /// <summary>
        /// Identificador da familia do item da Proposta de Mercúrio
        /// </summary>
        [JsonPropertyName("id")]
        public Guid? Id { get; set; } 
    }

    /// <summary>
    /// Name/id pair for the product model reference in the quote JSON.
    /// </summary>
    public class ModuleProductsAutomotiveModelsEntityReference{
        /// <summary>
        /// Descrição de model do item da Proposta de Mercúrio
        /// </summary>
        [JsonPropertyName("name")]
        public string? Name { get; set; } 
        /// <summary>
        /// Identificador do model do item da Proposta de Mercúrio
        /// </summary>
        [JsonPropertyName("id")]
        public Guid? Id { get; set; } 
    }

    /// <summary>
    /// Name/id pair for the product series reference in the quote JSON.
    /// </summary>
    public class ModuleProductsAutomotiveSeriesEntityReference{
        /// <summary>
        /// Descrição de serie do item da Proposta de Mercúrio
        /// </summary>
        [JsonPropertyName("name")]
        public string? Name { get; set; } 
        /// <summary>
        /// Identificador do serie do item da Proposta de Mercúrio
        /// </summary>
        [JsonPropertyName("id")]
        public Guid? Id { get; set; } 
    }
}
