/*
 * Carries the price and availability data of a validated part. Most text fields default to "" and
 * a few carry fixed defaults, so unset values serialize as text rather than null. CorePrice falls
 * back to zero when the part has no core data.
 */
namespace MelveLin.DTO.Models.Parcerias
{
    public class PartValidatePrice
    {
        /// <summary>
        /// On the first read with no stored value, returns 0 if CoreDescription and CoreItemNumber
        /// are both null or empty. If either is filled, it stays null. For example, with both "" it
        /// stores 0. That 0 then sticks even if core fields are filled later, because the null
        /// check no longer passes.
        /// </summary>
        public decimal? CorePrice
        {
            get
            {
                if (_corePrice == null)
                {
                    _corePrice = !string.IsNullOrEmpty(CoreDescription) || !string.IsNullOrEmpty(CoreItemNumber) ? _corePrice : 0;
                }
                return _corePrice;
            }
            set
            {
                _corePrice = value;
            }
        }
        public string Description { get; set; }
        public string PartNumber { get; set; }
        public decimal RepairPrice { get; set; }
        public decimal ListPrice { get; set; }
        public string Attribute1 { get; set; } = "";
        public string Attribute2 { get; set; } = "";
        public string Attribute3 { get; set; } = "";
        public int AvailableQuantity { get; set; }
        public decimal UnitNetPrice { get; set; }
        public string ItemNumber { get; set; }
        public string LineNumber { get; set; } = "";
        public decimal FleetPrice { get; set; }
        public decimal ServicePrice { get; set; }
        /// <summary>
        /// Currency defaults to "BRL" and ErrorCode to "0" unless the caller overwrites them.
        /// </summary>
        public string CurrencyCode { get; set; } = "BRL";
        public decimal DealerNetPrice { get; set; }
        public string ProductCode { get; set; }
        public string InventoryStatus { get; set; } = "";
        public int PackageQuantity { get; set; }
        public string CoreDescription { get; set; } = "";
        public string CoreItemNumber { get; set; } = "";
        public string PartRemarks { get; set; }
        public decimal WholesalePrice { get; set; }
        public bool NonEnterprise { get; set; } = true;
        public string SuperSedeItem { get; set; } = "";
        public string SuperItemOrPO { get; set; } = "";
        public string VendorItem { get; set; } = "";
        public string CoreProduct { get; set; } = "";
        public string ErrorCode { get; set; } = "0";
        public decimal AdditionalFees { get; set; }

        /// <summary>
        /// Internal backing store for CorePrice, visible to other code in this assembly; null means
        /// no price yet.
        /// </summary>
        internal decimal? _corePrice;
    }
}
