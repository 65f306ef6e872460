/*
 * Maps the JSON of a vehicle listing and its images to C# objects through Newtonsoft.Json, with
 * each property bound to its wire key by JsonProperty. RenewVehicleModel is the root: it nests the
 * smaller models below for brand, engine, prices, assets and equipment. Many of those models share
 * one shape: a "label" holding a LabelModel, which holds the "pt-BR" text. The models hold no
 * logic and no shared state, so any call order works; whatever JSON key is absent stays at the C#
 * default.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.Renault
{
    /// <summary>
    /// Asset entry with one "originalPicture" URL string and no renditions;
    /// RenewVehicleModel.Assets uses RenewAtualizaAssetsModel instead, not this type.
    /// </summary>
    public class RenewIntegrationAssetsModel
    {
        [JsonProperty("assetType")]
        public string AssetType { get; set; }

        [JsonProperty("assetId")]
        public string AssetId { get; set; }

        [JsonProperty("originalPicture")]
        public string OriginalPicture { get; set; }

        [JsonProperty("position")]
        public string Position { get; set; }
    }

    /// <summary>
    /// Same fields as RenewIntegrationAssetsModel plus "originName" and a list of renditions.
    /// OriginalName is bound to the key "originName", so renaming the property does not change the
    /// JSON, and renaming the key breaks both reading and writing.
    /// </summary>
    public class RenewAtualizaAssetsModel
    {
        [JsonProperty("assetType")]
        public string AssetType { get; set; }

        [JsonProperty("assetId")]
        public string AssetId { get; set; }

        [JsonProperty("originalPicture")]
        public string OriginalPicture { get; set; }

        [JsonProperty("originName")]
        public string OriginalName { get; set; }

        [JsonProperty("position")]
        public string Position { get; set; }

        [JsonProperty("renditions")]
        public List<RenditionModel> Renditions { get; set; }
    }

    /// <summary>
    /// One URL per "resolutionType" string; the list can hold several sizes of the same asset.
    /// </summary>
    public class RenditionModel
    {
        [JsonProperty("resolutionType")]
        public string ResolutionType { get; set; }

        [JsonProperty("url")]
        public string Url { get; set; }
    }

    /// <summary>
    /// Takes the nested form {"label":{"pt-BR":"..."}}. An input that sends "label" as a plain
    /// string fails to deserialize into this type, because a string cannot fill a LabelModel.
    /// </summary>
    public class BodyTypeModel
    {
        [JsonProperty("label")]
        public LabelModel Label { get; set; }
    }

    /// <summary>
    /// Here "label" is a plain string, unlike ColorModel or BodyTypeModel; ModeloModel and
    /// VersionModel follow this flat form too. Moving a class from one form to the other changes
    /// the JSON it reads and writes.
    /// </summary>
    public class BrandModel
    {
        [JsonProperty("label")]
        public string Label { get; set; }
    }

    public class ColorModel
    {
        [JsonProperty("label")]
        public LabelModel Label { get; set; }
    }

    public class ColorMarketingModel
    {
        [JsonProperty("label")]
        public LabelModel Label { get; set; }
    }

    /// <summary>
    /// "pt-BR" is not a legal C# identifier, so the JsonProperty attribute is the only link between
    /// the key and PtBR.
    /// </summary>
    public class DescriptionModel
    {
        [JsonProperty("pt-BR")]
        public string PtBR { get; set; }
    }

    public class EnergyModel
    {
        [JsonProperty("label")]
        public LabelModel Label { get; set; }
    }

    /// <summary>
    /// Both values are non-nullable int: an absent key leaves 0, which looks the same as a real
    /// zero, and a JSON null throws during deserialization.
    /// </summary>
    public class EngineModel
    {
        [JsonProperty("mainPowerOutput")]
        public int MainPowerOutput { get; set; }

        [JsonProperty("powerOutputHp")]
        public int PowerOutputHp { get; set; }
    }

    public class EquipmentModel
    {
        [JsonProperty("label")]
        public LabelModel Label { get; set; }

        [JsonProperty("description")]
        public DescriptionModel Description { get; set; }
    }

    public class ExternalIdentifierModel
    {
        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("value")]
        public string Value { get; set; }
    }

    public class LabelModel
    {
        [JsonProperty("pt-BR")]
        public string PtBR { get; set; }
    }

    public class MatterModel
    {
        [JsonProperty("label")]
        public LabelModel Label { get; set; }
    }

    public class ModeloModel
    {
        [JsonProperty("label")]
        public string Label { get; set; }
    }

    public class OptionModel
    {
        [JsonProperty("label")]
        public LabelModel Label { get; set; }

        [JsonProperty("description")]
        public DescriptionModel Description { get; set; }
    }

    public class OriginModel
    {
        [JsonProperty("pt-BR")]
        public string PtBR { get; set; }
    }

    public class OriginalPriceModel
    {
        [JsonProperty("priceWithTaxes")]
        public double PriceWithTaxes { get; set; }
    }

    /// <summary>
    /// Prices are double, so amounts are binary floating point and can show rounding at the cents
    /// place after arithmetic.
    /// </summary>
    public class PricesModel
    {
        [JsonProperty("priceWithTaxes")]
        public double PriceWithTaxes { get; set; }

        [JsonProperty("priceWithoutTaxes")]
        public double PriceWithoutTaxes { get; set; }
    }

    /// <summary>
    /// Root object of the vehicle JSON. Nested objects and lists are null whenever their key is
    /// absent, so code reading, for example, Brand.Label must check Brand first.
    /// </summary>
    public class RenewVehicleModel
    {
        [JsonProperty("identifier")]
        public string Identifier { get; set; }

        [JsonProperty("dealerId")]
        public string DealerId { get; set; }

        [JsonProperty("country")]
        public string Country { get; set; }

        [JsonProperty("vehicleStatus")]
        public string VehicleStatus { get; set; }

        /// <summary>
        /// The registration dates and ModelYear are kept as strings, so these models neither check
        /// nor change their format.
        /// </summary>
        [JsonProperty("firstRegistrationDate")]
        public string FirstRegistrationDate { get; set; }

        [JsonProperty("transmission")]
        public TransmissionModel Transmission { get; set; }

        [JsonProperty("mileage")]
        public int Mileage { get; set; }

        [JsonProperty("segment")]
        public SegmentModel Segment { get; set; }

        [JsonProperty("brand")]
        public BrandModel Brand { get; set; }

        [JsonProperty("model")]
        public ModeloModel Model { get; set; }

        [JsonProperty("energy")]
        public EnergyModel Energy { get; set; }

        [JsonProperty("version")]
        public VersionModel Version { get; set; }

        [JsonProperty("finishing")]
        public FinishingModel Finishing { get; set; }

        [JsonProperty("colorMarketing")]
        public ColorMarketingModel ColorMarketing { get; set; }

        /// <summary>
        /// Lists are never created here; when the key is missing they stay null, not empty.
        /// </summary>
        [JsonProperty("technicalSpecifications")]
        public List<TechnicalSpecificationModel> TechnicalSpecifications { get; set; }

        [JsonProperty("assets")]
        public List<RenewAtualizaAssetsModel> Assets { get; set; }

        [JsonProperty("engine")]
        public EngineModel Engine { get; set; }

        [JsonProperty("codeRRFSiteExposition")]
        public string CodeRRFSiteExposition { get; set; }

        [JsonProperty("vin")]
        public string Vin { get; set; }

        [JsonProperty("externalIdentifiers")]
        public List<ExternalIdentifierModel> ExternalIdentifiers { get; set; }

        [JsonProperty("lastRegistrationDate")]
        public string LastRegistrationDate { get; set; }

        [JsonProperty("modelYear")]
        public string ModelYear { get; set; }

        [JsonProperty("prices")]
        public PricesModel Prices { get; set; }

        [JsonProperty("originalPrices")]
        public List<OriginalPriceModel> OriginalPrices { get; set; }

        [JsonProperty("mileageUnit")]
        public string MileageUnit { get; set; }

        [JsonProperty("co2")]
        public string Co2 { get; set; }

        [JsonProperty("saddlery")]
        public SaddleryModel Saddlery { get; set; }

        [JsonProperty("registrationNumber")]
        public string RegistrationNumber { get; set; }

        [JsonProperty("bodyType")]
        public BodyTypeModel BodyType { get; set; }

        [JsonProperty("warrantyInfo")]
        public WarrantyInfoModel WarrantyInfo { get; set; }

        [JsonProperty("description")]
        public DescriptionModel Description { get; set; }

        [JsonProperty("seller")]
        public SellerModel Seller { get; set; }

        /// <summary>
        /// These three flags are strings whose default is the text "false", so an unset flag is
        /// written as the string "false", not as a JSON boolean and not omitted.
        /// </summary>
        [JsonProperty("technicalControl")]
        public string TechnicalControl { get; set; } = "false";

        [JsonProperty("hasCollision")]
        public string HasCollision { get; set; } = "false";

        [JsonProperty("isFactory")]
        public string IsFactory { get; set; } = "false";

        /// <summary>
        /// MaxLength is a data-annotation rule that Newtonsoft.Json does not check; it only has
        /// effect where annotation validation is run on the object.
        /// </summary>
        [JsonProperty("environmentLabel")]
        [MaxLength(50)]
        public string EnvironmentLabel { get; set; }

        [JsonProperty("origin")]
        public OriginModel Origin { get; set; }

        [JsonProperty("equipments")]
        public List<EquipmentModel> Equipments { get; set; }

        [JsonProperty("options")]
        public List<OptionModel> Options { get; set; }
    }

    public class SaddleryModel
    {
        [JsonProperty("color")]
        public ColorModel Color { get; set; }

        [JsonProperty("matter")]
        public MatterModel Matter { get; set; }
    }

    public class SegmentModel
    {
        [JsonProperty("code")]
        public string Code { get; set; }
    }

    public class TechnicalSpecificationModel
    {
        [JsonProperty("code")]
        public string Code { get; set; }

        /// <summary>
        /// Each entry pairs a code with an integer value, so a specification is read through its
        /// code and not through its place in the list.
        /// </summary>
        [JsonProperty("value")]
        public int Value { get; set; }
    }

    public class TransmissionModel
    {
        [JsonProperty("code")]
        public string Code { get; set; }

        [JsonProperty("label")]
        public LabelModel Label { get; set; }
    }

    public class VersionModel
    {
        [JsonProperty("label")]
        public string Label { get; set; }
    }

    public class FinishingModel
    {
        [JsonProperty("label")]
        public LabelModel Label { get; set; }
    }

    public class WarrantyInfoModel
    {
        [JsonProperty("label")]
        public LabelModel Label { get; set; }

        [JsonProperty("duration")]
        public int Duration { get; set; }
    }
}
