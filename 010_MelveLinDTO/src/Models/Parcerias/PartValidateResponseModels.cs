/*
 * Shapes of a part validation reply. PartValidateInventoryModel is a flat row of stock for an item
 * at one location. The response tree is Header, then DataArea, which holds the InventoryInfo list
 * of PartValidateInventoryResponseModel entries alongside credit limit, pricing and shipping
 * address objects. The status header and most inventory strings default to empty strings, so unset
 * fields hold "" rather than null.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Parcerias
{
    public class PartValidateInventoryModel
    {
        public string ItemNumber { get; set; }
        public string ProductCode { get; set; }
        public string LocationCode { get; set; }
        public int QuantityAvailable { get; set; }
        public string LocationName { get; set; }
        public string Description { get; set; }
        public decimal UnitNetPrice { get; set; }
        public string SupersedeItem { get; set; }
        public int PackageQuantity { get; set; }
        public string StatusItem { get; set; }
    }

    public class PartValidateResponseModel
    {
        // Level 1
        public PartValidateResponseHeaderModel Header { get; set; }
        // Level 1
        public PartValidateResponseDataAreaModel DataArea { get; set; }
    }
    public class PartValidateResponseHeaderModel
    {
        // Level 2
        public string Status { get; set; } = "";
        public string ReturnCodeDescription { get; set; } = "";
    }
    public class PartValidateResponseDataAreaModel
    {
        // Level 0
        // Level 1 a partir daqui...
        public string DistributorCode { get; set; }
        public string DealerStatus { get; set; }
        public CreditLimit CreditLimit { get; set; }
        public string DealerCode { get; set; }
        // Level 1 - Collection
        public List<PartValidateInventoryResponseModel> InventoryInfo { get; set; }
        // Level 1
        public PartValidatePricing Pricing { get; set; }
        public PartValidateShippingAddress ShippingAddress { get; set; }
    }

    /// Inventory Info
    public class PartValidateInventoryResponseModel
    {
        /// <summary>
        /// ItemNumber, InventoryPartNumber and ErrorMessage have no initializer and stay null
        /// unless set, unlike the string fields below them.
        /// </summary>
        public string ItemNumber { get; set; }
        public string InventoryPartNumber { get; set; }
        public string ErrorMessage { get; set; }
        /// <summary>
        /// Fixo
        /// </summary>
        public string LocationType
        {
            get
            {
                return "BRANCH";
            }
        }
        public int QuantityAvailable { get; set; }
        public string LocationCode { get; set; } = "";
        public string Attribute3 { get; set; } = "";
        /// <summary>
        /// Each entry starts as "Inactive"; code that finds the part active has to set PartStatus
        /// explicitly.
        /// </summary>
        public string PartStatus { get; set; } = "Inactive";
        public string Attribute2 { get; set; } = "";
        public string Attribute1 { get; set; } = "";
        public string LocationName { get; set; } = "";
        public string InventoryStatus { get; set; } = "";
        public string InventorySupersedeItem { get; set; } = "";
        public string InventoryRemarks { get; set; } = "";
        public string ProductCode { get; set; } = "";
    }

    /// Pricing
    public class PartValidatePricing
    {
        /// <summary>
        /// The Part list has no initializer and is null until a list is assigned.
        /// </summary>
        public List<PartValidatePrice> Part { get; set; }
    }
}
