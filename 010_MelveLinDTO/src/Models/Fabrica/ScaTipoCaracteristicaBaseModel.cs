/*
 * Holds the key of a characteristic type: its integer code.
 */
namespace MelveLin.DTO.Models.Fabrica
{
    public class ScaTipoCaracteristicaBaseModel
    {
        public int CodCaracteristica { get; set; }
    }
}
