/*
 * Declares an empty class, so no country values are carried.
 */
namespace MelveLin.DTO.Models.Fabrica.PRIRALOR.Address
{
    public class CountryModelApi
    {
    }
}
