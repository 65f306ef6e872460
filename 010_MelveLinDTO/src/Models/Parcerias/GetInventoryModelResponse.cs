/*
 * Inventory query reply. It mirrors the request's header-plus-data-area layout and returns one
 * InventoryInfoResponse per part and location. Nearly every field is nullable. LocationType is
 * fixed in code rather than read from the reply.
 */
namespace MelveLin.DTO.Models.Parcerias
{
    public class GetInventoryModelResponse
    {
        public HeaderResponse? Header { get; set; }

        public DataAreaResponse? DataArea { get; set; }
    }

    public class HeaderResponse
    {
        public string? Status { get; set; }
        public string? ReturnCodeDescription { get; set; }
    }

    public class DataAreaResponse
    {
        public string? DistributorCode { get; set; }

        public string? DealerStatus { get; set; }

        public string? DealerCode { get; set; }

        public List<InventoryInfoResponse>? InventoryInfo { get; set; }
    }

    public class InventoryInfoResponse
    {
        public string? InventoryStatus { get; set; }

        public string? ItemNumber { get; set; }

        public int ProductCode { get; set; }
        public string? InventoryPartNumber { get; set; }
        public string? LocationCode { get; set; }
        /// <summary>
        /// Getter only, always "BRANCH". There is no setter, so a deserializer cannot store an
        /// incoming value. Serializing always writes "BRANCH".
        /// </summary>
        public string? LocationType
        {
            get
            {
                return "BRANCH";
            }
        }
        /// <summary>
        /// Non-nullable int, so a missing quantity reads as 0.
        /// </summary>
        public int QuantityAvailable { get; set; }
        public string? LocationName { get; set; }
        /// <summary>
        /// Per-line error text, distinct from the header's ReturnCodeDescription.
        /// </summary>
        public string? ErrorMessage { get; set; }
    }
}
