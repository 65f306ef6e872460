/*
 * Describes one state with its own code and name, plus the country's code and name.
 */
namespace MelveLin.DTO.Models.Fabrica.PRIRALOR.Address
{
    public class StateModel
    {
        public string StateCode { get; set; }
        public string CountryCode { get; set; }
        public string CountryName { get; set; }
        public string StateName { get; set; }
    }
}
