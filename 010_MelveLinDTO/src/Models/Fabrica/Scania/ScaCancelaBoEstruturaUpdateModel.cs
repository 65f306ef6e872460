/*
 * Pairs new values with the key of the record to update.
 */
namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaCancelaBoEstruturaUpdateModel
    {
        public ScaCancelaBoModel NovosDadosRegistro { get; set; }

        public ScaCancelaBoBaseModel IdentificadorRegistro { get; set; }
    }
}
