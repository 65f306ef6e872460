/*
 * Pairs a Municipio value with the CityCode it corresponds to.
 */
namespace MelveLin.DTO.Models.Fabrica.PRIRALOR.Address
{
    public class CityReferencia
    {
        public string Municipio { get; set; }
        public string CityCode { get; set; }
    }
}
