/*
 * Describes one order as returned, with its customer, contract, payment and delivery data. The
 * using directive brings in CarInfoModelApi for the list of cars on the order.
 */
using MelveLin.DTO.Models.Fabrica.PRIRALOR.RetailOrder;

namespace MelveLin.DTO.Models.Fabrica.PRIRALOR.Responses
{
    public class OrderDetailModelApi
    {
        public string OrgCode { get; set; }
        public string OrderNo { get; set; }
        /// <summary>
        /// Dates such as ContractDate and ExpectedDeliveryDate are strings, left in whatever format
        /// arrives.
        /// </summary>
        public string ContractDate { get; set; }
        public string SalesPerson { get; set; }
        public string Currency { get; set; }
        public string ExpectedDeliveryDate { get; set; }
        public string LeadId { get; set; }
        public string CustomerType { get; set; }
        public string CustomerName { get; set; }
        public string CustomerTaxId { get; set; }
        public string Phone { get; set; }
        public string Email { get; set; }
        public string CountryCode { get; set; }
        public string StateCode { get; set; }
        public string CityCode { get; set; }
        public string Status { get; set; }
        public string AddressCode { get; set; }
        /// <summary>
        /// CarInfos has no initializer, so it is null until set, and code that iterates it must
        /// handle null.
        /// </summary>
        public List<CarInfoModelApi> CarInfos { get; set; }
        public string SaleType { get; set; }
        public string ContractNo { get; set; }
        /// <summary>
        /// DepositAmount and DepositRatio are strings, so they are neither parsed nor validated
        /// here.
        /// </summary>
        public string DepositAmount { get; set; }
        public string DepositRatio { get; set; }
        public string PaymentMethod { get; set; }
        public string PaymentTerms { get; set; }
        public string Remark { get; set; }
        public string ShipmentRemark { get; set; }
    }
}
