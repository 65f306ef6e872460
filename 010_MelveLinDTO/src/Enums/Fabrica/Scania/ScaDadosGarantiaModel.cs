/*
 * Adds no members and takes all its fields from ScaDadosGarantiaBaseModel.
 */
using MelveLin.DTO.Requests.Fabrica.Scania;

namespace MelveLin.DTO.Enums.Fabrica.Scania
{
    public class ScaDadosGarantiaModel : ScaDadosGarantiaBaseModel
    {
    }
}
