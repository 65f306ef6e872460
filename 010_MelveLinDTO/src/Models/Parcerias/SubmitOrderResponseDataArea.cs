/*
 * Body of an order response. OrderReader and RegionCode have no setters and always return empty
 * strings. Dealer, distributor, status and order details are assigned.
 */
namespace MelveLin.DTO.Models.Parcerias
{
    public class SubmitOrderResponseDataArea
    {
        public string OrderReader { get => ""; }
        public string RegionCode { get => ""; }
        public string DealerCode { get; set; }
        public string DistributorCode { get; set; }
        public SubmitOrderResponseOrderDetails OrderDetails { get; set; }
        public string DealerStatus { get; set; }
    }
}
