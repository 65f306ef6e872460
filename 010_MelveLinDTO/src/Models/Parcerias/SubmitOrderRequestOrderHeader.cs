/*
 * Carries the order-level data of a submission: identifiers, status, locale, type, totals, dates,
 * currency, delivery method, contact, company and branch codes, and a nested shipping address.
 * Every scalar is a string, so the caller must already have formatted totals, counts and dates
 * before assigning them.
 */
namespace MelveLin.DTO.Models.Parcerias
{
    public class SubmitOrderRequestOrderHeader
    {
        public string OrderId { get; set; }
        public string OrderStatus { get; set; }
        public string Locale { get; set; }
        public string OrderType { get; set; }
        public string DealerCode { get; set; } // Código da Concessionária que origina o Pedido
        public string OrderTotal { get; set; }
        public string TotalLines { get; set; }
        public string CreationDate { get; set; }
        public string Currency { get; set; }
        public string DeliveryMethod { get; set; }
        public string ContactPhone { get; set; } // Celular do Portador do Cartão
        public string ContactName { get; set; } // Nome do Portador do Cartão
        public string ShipToName { get; set; }
        public string PONumber { get; set; }
        public string FutureDate { get; set; }
        /// <summary>
        /// Starts as an empty string rather than null, so an unset value still serialises as an
        /// empty string.
        /// </summary>
        public string IntegrationId { get; set; } = "";
        public string CompanyId { get; set; }
        public string DivisionId { get; set; }
        public string DistributorCode { get; set; }
        public string BranchName { get; set; }
        public string BranchCode { get; set; }
        public string ShipComplete { get; set; }
        public SubmitOrderRequestShippingAddress ShippingAddress { get; set; }

    }
}
