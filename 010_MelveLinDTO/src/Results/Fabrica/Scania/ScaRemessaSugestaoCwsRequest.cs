/*
 * Empty class with no members, so instances carry no data.
 */
namespace MelveLin.DTO.Results.Fabrica.Scania
{
    public class ScaRemessaSugestaoCwsRequest
    {
    }
}
