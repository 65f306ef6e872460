/*
 * Holds one retail price entry. Price, StartTime and EndTime are strings, so amounts and dates are
 * not parsed here. No JSON name attributes are set, so the serializer's naming policy decides the
 * field names.
 */
namespace MelveLin.DTO.Models.Fabrica.PRIRALOR.Price
{
    public class RetailPriceModelAPI
    {
        public string SeriesCode { get; set; }
        public string ModelCode { get; set; }
        public string VersionCode { get; set; }
        public string ConfigureCode { get; set; }
        public string Currency { get; set; }
        public string ExteriorColor { get; set; }
        public string InteriorColor { get; set; }
        public string Price { get; set; }
        public string Status { get; set; }
        public string StartTime { get; set; }
        public string EndTime { get; set; }
    }
}
