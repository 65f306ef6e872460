/*
 * Describes one city with the codes and names of its country and state, all held as strings.
 */
namespace MelveLin.DTO.Models.Fabrica.PRIRALOR.Address
{
    public class CityModel
    {
        public string CityCode { get; set; }
        public string CountryCode { get; set; }
        public string CountryName { get; set; }
        public string StateCode { get; set; }
        public string StateName { get; set; }
        public string CityName { get; set; }
    }
}
