/*
 * Response for shipment info, with public fields so serializers emit them as fields. Both
 * constructors set the unfilled text fields to "", so the JSON shows empty strings instead of
 * nulls. The response holds a list of shipping addresses built by the caller.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Parcerias
{
    public class ShipmentInfoModelResponse
    {
        public string DealerCode;
        public string RegionCode;
        public string DistributorCode;
        public string Attribute5;
        public string DealerStatus;
        public string Attribute4;
        public IList<ShippingAddress> ShippingAddress;
        public string Attribute3;
        public string Attribute2;
        public string IntegrationId;
        public string Attribute1;

        /// <summary>
        /// Stores the caller's list reference as given; RegionCode, DealerStatus and Attribute1 to
        /// Attribute5 become "".
        /// </summary>
        public ShipmentInfoModelResponse(string dealerCode, string distributorCode, IList<ShippingAddress> shippingAddress, string integrationId)
        {
            DealerCode = dealerCode;
            RegionCode = "";
            DistributorCode = distributorCode;
            Attribute5 = "";
            DealerStatus = "";
            Attribute4 = "";
            ShippingAddress = shippingAddress;
            Attribute3 = "";
            Attribute2 = "";
            IntegrationId = integrationId;
            Attribute1 = "";
        }
    }
    public class ShippingAddress
    {
        public string Status;
        public string UpdateCode;
        public string LineOne;
        public string LineTwo;
        public string CityName;
        public string StateName;
        public string PostalCode;
        public string AddressId;
        public string Attribute1;
        public string Attribute2;

        /// <summary>
        /// Sets the address lines, ids and postal code, and empties Attribute1 and Attribute2.
        /// Status and UpdateCode are not set here and stay null.
        /// </summary>
        public ShippingAddress(string lineOne, string lineTwo, string cityName, string stateName, string addressId, string postalCode) {
            LineOne = lineOne;
            LineTwo = lineTwo;
            CityName = cityName;
            StateName = stateName;
            AddressId = addressId;
            PostalCode = postalCode;
            Attribute1 = "";
            Attribute2 = "";
        }
    }
}
