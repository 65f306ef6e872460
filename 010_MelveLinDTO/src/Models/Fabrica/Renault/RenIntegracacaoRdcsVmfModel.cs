/*
 * Maps a vehicle record returned as JSON: identification numbers, engine and gearbox data, weights
 * and plate text, countries, model and option codes, nested code/label objects, tyre labels, WLTP
 * consumption and CO2 figures, and battery pack values. Newtonsoft fills each property from the
 * key named in its JsonProperty attribute. Most scalar values, dates included, are kept as
 * strings, so no date or number parsing can fail on them. All the small classes below except
 * TyresLabelModel share one of two shapes: mnemonic with a name or critLabel, or code with a name
 * or label.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System;

namespace MelveLin.DTO.Models.Fabrica.Renault
{
    /// <summary>
    /// Every property is optional on the wire; a missing key leaves the C# default, which is null
    /// for strings, objects and lists and 0 for the double fields.
    /// </summary>
    public class RenIntegracacaoRdcsVmfModel
    {
        /// <summary>
        /// Vin is read as plain text, with no length or format check here.
        /// </summary>
        [JsonProperty("vin")]
        public string Vin { get; set; }
        [JsonProperty("registrationNumber")]
        public string RegistrationNumber { get; set; }
        [JsonProperty("aftersalesType")]
        public string AftersalesType { get; set; }
        [JsonProperty("manufacturingNumber")]
        public string ManufacturingNumber { get; set; }
        [JsonProperty("modelCode")]
        public string ModelCode { get; set; }
        [JsonProperty("modelLabel")]
        public string ModelLabel { get; set; }
        /// <summary>
        /// DeliveryDate and the other date-like fields are strings, so their format is whatever the
        /// service sends and this class does no conversion.
        /// </summary>
        [JsonProperty("deliveryDate")]
        public string DeliveryDate { get; set; }
        [JsonProperty("evBatteryRenaultBin")]
        public string EvBatteryRenaultBin { get; set; }
        [JsonProperty("manufacturingDate")]
        public string ManufacturingDate { get; set; }
        [JsonProperty("engineType")]
        public string EngineType { get; set; }
        /// <summary>
        /// Engine data comes in three numbered groups of type, index and serial number; the Engine2
        /// and Engine3 fields stay null when their keys are absent or null.
        /// </summary>
        [JsonProperty("engineIndex")]
        public string EngineIndex { get; set; }
        [JsonProperty("engineSN")]
        public string EngineSN { get; set; }
        [JsonProperty("engine2Type")]
        public string Engine2Type { get; set; }
        [JsonProperty("engine2Index")]
        public string Engine2Index { get; set; }
        [JsonProperty("engine2SN")]
        public string Engine2SN { get; set; }
        [JsonProperty("engine3Type")]
        public string Engine3Type { get; set; }
        [JsonProperty("engine3Index")]
        public string Engine3Index { get; set; }
        [JsonProperty("engine3SN")]
        public string Engine3SN { get; set; }
        [JsonProperty("versionVariantType")]
        public string VersionVariantType { get; set; }
        [JsonProperty("engineManufacturingDate")]
        public string EngineManufacturingDate { get; set; }
        [JsonProperty("engineReplacementSN")]
        public string EngineReplacementSN { get; set; }
        [JsonProperty("gearboxType")]
        public string GearboxType { get; set; }
        [JsonProperty("gearboxManufacturingDate")]
        public string GearboxManufacturingDate { get; set; }
        [JsonProperty("gearboxReplacementPN")]
        public string GearboxReplacementPN { get; set; }
        [JsonProperty("firstRegistrationDate")]
        public string FirstRegistrationDate { get; set; }
        [JsonProperty("gearboxIndex")]
        public string GearboxIndex { get; set; }
        [JsonProperty("gearboxSN")]
        public string GearboxSN { get; set; }
        [JsonProperty("homoLetter")]
        public string HomoLetter { get; set; }
        [JsonProperty("commercialYear")]
        public string CommercialYear { get; set; }
        [JsonProperty("manufacturingYear")]
        public string ManufacturingYear { get; set; }
        /// <summary>
        /// Weights are strings, so units and decimal separators pass through unchanged and no
        /// arithmetic happens here.
        /// </summary>
        [JsonProperty("maxGrossWeight")]
        public string MaxGrossWeight { get; set; }
        [JsonProperty("maxGrossWeightFront")]
        public string MaxGrossWeightFront { get; set; }
        [JsonProperty("maxGrossWeightRear")]
        public string MaxGrossWeightRear { get; set; }
        [JsonProperty("grossTrainWeight")]
        public string GrossTrainWeight { get; set; }
        [JsonProperty("communityReceptionNumber")]
        public string CommunityReceptionNumber { get; set; }
        [JsonProperty("ovalPlateLine2")]
        public string OvalPlateLine2 { get; set; }
        [JsonProperty("ovalPlateLine3")]
        public string OvalPlateLine3 { get; set; }
        [JsonProperty("ovalPlateLine4")]
        public string OvalPlateLine4 { get; set; }
        [JsonProperty("runningMass")]
        public string RunningMass { get; set; }
        [JsonProperty("assemblyFactoryLabel")]
        public string AssemblyFactoryLabel { get; set; }
        [JsonProperty("versionLabel")]
        public string VersionLabel { get; set; }
        [JsonProperty("projectFamilyCode")]
        public string ProjectFamilyCode { get; set; }
        /// <summary>
        /// PrincipalEngine, SpareWheel, RefrigerantGasType and TypeApproval deserialize into the
        /// mnemonic/critLabel classes below. A JSON null or an absent key leaves them null, so
        /// check them before reading Mnemonic.
        /// </summary>
        [JsonProperty("principalEngine")]
        public PrincipalEngineModel PrincipalEngine { get; set; }
        [JsonProperty("energy")]
        public EnergyModel Energy { get; set; }
        /// <summary>
        /// SecondEngine and ThirdEngine are object, so a JSON object arrives as an untyped token
        /// rather than a model class and must be inspected by hand.
        /// </summary>
        [JsonProperty("secondEngine")]
        public object SecondEngine { get; set; }
        [JsonProperty("thirdEngine")]
        public object ThirdEngine { get; set; }
        [JsonProperty("spareWheel")]
        public SpareWheelModel SpareWheel { get; set; }
        [JsonProperty("refrigerantGasType")]
        public RefrigerantGasTypeModel RefrigerantGasType { get; set; }
        [JsonProperty("typeApproval")]
        public TypeApprovalModel TypeApproval { get; set; }
        /// <summary>
        /// CommercialBrand uses the code/name shape, and Bodytype uses the code/label shape under
        /// the lower-case key bodytype.
        /// </summary>
        [JsonProperty("commercialBrand")]
        public CommercialBrandModel CommercialBrand { get; set; }
        [JsonProperty("bodyColor")]
        public BodyColorModel BodyColor { get; set; }
        [JsonProperty("bodytype")]
        public BodytypeModel Bodytype { get; set; }
        /// <summary>
        /// The invoicing and delivery countries each come as a code plus a display label.
        /// </summary>
        [JsonProperty("invoicingCountryCode")]
        public string InvoicingCountryCode { get; set; }
        [JsonProperty("invoicingCountryLabel")]
        public string InvoicingCountryLabel { get; set; }
        [JsonProperty("deliveryCountryCode")]
        public string DeliveryCountryCode { get; set; }
        [JsonProperty("deliveryCountryLabel")]
        public string DeliveryCountryLabel { get; set; }
        [JsonProperty("modelSCR")]
        public string ModelSCR { get; set; }
        [JsonProperty("optionSCR")]
        public string OptionSCR { get; set; }
        [JsonProperty("dealerArrivalDate")]
        public string DealerArrivalDate { get; set; }
        [JsonProperty("model")]
        public ModeloModel Model { get; set; }
        [JsonProperty("paintingQuality")]
        public PaintingQualityModel PaintingQuality { get; set; }
        [JsonProperty("version")]
        public VersionModel Version { get; set; }
        /// <summary>
        /// TyresLabels is null when the key is absent and empty when the JSON array is empty;
        /// within each entry, the link and id fields keep raw JSON values.
        /// </summary>
        [JsonProperty("tyresLabels")]
        public List<TyresLabelModel> TyresLabels { get; set; }
        [JsonProperty("tvv")]
        public string Tvv { get; set; }
        /// <summary>
        /// WLTP consumption has five phases (low, medium, high, extra high, combined) for each of
        /// the Fuel1 and Fuel2 groups. These are non-nullable doubles, so a missing key reads as 0,
        /// indistinguishable from a real zero, and a JSON null fails deserialization.
        /// </summary>
        [JsonProperty("wltpConsumptionLowFuel1")]
        public double WltpConsumptionLowFuel1 { get; set; }
        [JsonProperty("wltpConsumptionMediumFuel1")]
        public double WltpConsumptionMediumFuel1 { get; set; }
        [JsonProperty("wltpConsumptionHighFuel1")]
        public double WltpConsumptionHighFuel1 { get; set; }
        [JsonProperty("wltpConsumptionExtraHighFuel1")]
        public double WltpConsumptionExtraHighFuel1 { get; set; }
        [JsonProperty("wltpConsumptionCombinedFuel1")]
        public double WltpConsumptionCombinedFuel1 { get; set; }
        [JsonProperty("wltpConsumptionLowFuel2")]
        public double WltpConsumptionLowFuel2 { get; set; }
        [JsonProperty("wltpConsumptionMediumFuel2")]
        public double WltpConsumptionMediumFuel2 { get; set; }
        [JsonProperty("wltpConsumptionHighFuel2")]
        public double WltpConsumptionHighFuel2 { get; set; }
        [JsonProperty("wltpConsumptionExtraHighFuel2")]
        public double WltpConsumptionExtraHighFuel2 { get; set; }
        [JsonProperty("wltpConsumptionCombinedFuel2")]
        public double WltpConsumptionCombinedFuel2 { get; set; }
        /// <summary>
        /// CO2 exists only for the combined phase, one value per fuel group. WltpCo2CombinedFuel2
        /// sits further down, after RadioCode, but property order does not affect the mapping.
        /// </summary>
        [JsonProperty("wltpCo2CombinedFuel1")]
        public double WltpCo2CombinedFuel1 { get; set; }
        [JsonProperty("inMotionSoundLevel")]
        public string InMotionSoundLevel { get; set; }
        [JsonProperty("radioCode")]
        public string RadioCode { get; set; }
        [JsonProperty("wltpCo2CombinedFuel2")]
        public double WltpCo2CombinedFuel2 { get; set; }
        /// <summary>
        /// Bin, PackType and PackIndex are object, so they hold raw JSON values of any type.
        /// </summary>
        [JsonProperty("bin")]
        public object Bin { get; set; }
        [JsonProperty("packType")]
        public object PackType { get; set; }
        [JsonProperty("packIndex")]
        public object PackIndex { get; set; }
        /// <summary>
        /// The battery capacity and energy figures are doubles that default to 0, so a record
        /// lacking these keys cannot be told apart from one reporting 0.
        /// </summary>
        [JsonProperty("packNominalCapacity")]
        public double PackNominalCapacity { get; set; }
        [JsonProperty("capacity")]
        public double Capacity { get; set; }
        [JsonProperty("capacityMax")]
        public double CapacityMax { get; set; }
        [JsonProperty("packAvailableEnergy")]
        public double PackAvailableEnergy { get; set; }
        [JsonProperty("commercialPackEnergy")]
        public double CommercialPackEnergy { get; set; }
    }

    /// <summary>
    /// A colour as a short mnemonic plus its display name.
    /// </summary>
    public class BodyColorModel
    {
        [JsonProperty("mnemonic")]
        public string Mnemonic { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }
    }

    /// <summary>
    /// A body type as a code and a label.
    /// </summary>
    public class BodytypeModel
    {
        [JsonProperty("code")]
        public string Code { get; set; }
        [JsonProperty("label")]
        public string Label { get; set; }
    }

    /// <summary>
    /// A brand as a code and a name.
    /// </summary>
    public class CommercialBrandModel
    {
        [JsonProperty("code")]
        public string Code { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }
    }

    /// <summary>
    /// A mnemonic with its criterion label.
    /// </summary>
    public class EnergyModelVmf
    {
        [JsonProperty("mnemonic")]
        public string Mnemonic { get; set; }
        [JsonProperty("critLabel")]
        public string CritLabel { get; set; }
    }

    /// <summary>
    /// A mnemonic with its name.
    /// </summary>
    public class ModeloModelVmf
    {
        [JsonProperty("mnemonic")]
        public string Mnemonic { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }
    }

    /// <summary>
    /// A paint quality as a mnemonic and a name.
    /// </summary>
    public class PaintingQualityModel
    {
        [JsonProperty("mnemonic")]
        public string Mnemonic { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }
    }

    /// <summary>
    /// Has the same shape as SpareWheelModel, RefrigerantGasTypeModel and TypeApprovalModel, but
    /// each is kept as its own type.
    /// </summary>
    public class PrincipalEngineModel
    {
        [JsonProperty("mnemonic")]
        public string Mnemonic { get; set; }
        [JsonProperty("critLabel")]
        public string CritLabel { get; set; }
    }

    public class RefrigerantGasTypeModel
    {
        [JsonProperty("mnemonic")]
        public string Mnemonic { get; set; }
        [JsonProperty("critLabel")]
        public string CritLabel { get; set; }
    }

    public class SpareWheelModel
    {
        [JsonProperty("mnemonic")]
        public string Mnemonic { get; set; }
        [JsonProperty("critLabel")]
        public string CritLabel { get; set; }
    }

    public class TypeApprovalModel
    {
        [JsonProperty("mnemonic")]
        public string Mnemonic { get; set; }
        [JsonProperty("critLabel")]
        public string CritLabel { get; set; }
    }

    /// <summary>
    /// Code is text, while the link and eprel fields are object, so numbers, strings or nulls pass
    /// through unconverted.
    /// </summary>
    public class TyresLabelModel
    {
        [JsonProperty("code")]
        public string Code { get; set; }
        [JsonProperty("tyresLink")]
        public object TyresLink { get; set; }
        [JsonProperty("eprelId")]
        public object EprelId { get; set; }
        [JsonProperty("eprelLink")]
        public object EprelLink { get; set; }
    }

    /// <summary>
    /// A version as a mnemonic and a name.
    /// </summary>
    public class VersionModelVmf
    {
        [JsonProperty("mnemonic")]
        public string Mnemonic { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }
    }
}
