/*
 * Returns only the city name found by a postal code lookup.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class BuscarCEPResponse
    {
        public string Cidade { get; set; }
    }
}
