/*
 * Delivery address for an order, split into two free-text lines plus city, postal code, state and
 * country code.
 */
namespace MelveLin.DTO.Models.Parcerias
{
    public class SubmitOrderRequestShippingAddress
    {
        public string LineOne { get; set; } // Endereço completo, linha 1.
        public string LineTwo { get; set; } // Endereço completo, linha 2.
        public string CityName { get; set; }
        public string PostalCode { get; set; }
        public string StateName { get; set; }
        public string CountryCode { get; set; }
    }
}
