/*
 * Pairs new values with the IdCancelaDd key that locates the record to update.
 */
namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaCancelamentoDdEstruturaUpdateModel
    {
        public ScaCancelamentoDdModel NovosDadosRegistro { get; set; }

        public ScaCancelamentoDdBaseModel IdentificadorRegistro { get; set; }
    }
}
