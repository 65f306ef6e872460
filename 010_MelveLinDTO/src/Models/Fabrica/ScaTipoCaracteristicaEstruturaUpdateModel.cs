/*
 * Pairs the new values of a characteristic type with the key of the row being changed, so the code
 * itself can be edited.
 */
namespace MelveLin.DTO.Models.Fabrica
{
    public class ScaTipoCaracteristicaEstruturaUpdateModel
    {
        public ScaTipoCaracteristicaModel NovosDadosRegistro { get; set; }
        public ScaTipoCaracteristicaBaseModel IdentificadorRegistro { get; set; }
    }
}
