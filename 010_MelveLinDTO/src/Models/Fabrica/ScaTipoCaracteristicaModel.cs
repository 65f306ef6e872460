/*
 * Adds the description to the characteristic-type key.
 */
namespace MelveLin.DTO.Models.Fabrica
{
    public class ScaTipoCaracteristicaModel : ScaTipoCaracteristicaBaseModel
    {
        public string DescCaracteristica { get; set; }
    }
}
