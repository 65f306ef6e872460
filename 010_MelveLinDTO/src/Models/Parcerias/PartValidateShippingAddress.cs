namespace MelveLin.DTO.Models.Parcerias
{
    /// <summary>
    /// A shipping address held as public fields, serialized as fields, not properties.
    /// </summary>
    public class PartValidateShippingAddress
    {
        public string LineOne;

        public string StateName;

        public string PostalCode;

        public string LineTwo;

        public string CityName;

        public string CountryCode;
    }
}
