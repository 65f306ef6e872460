/*
 * Pairs new values with the IdCancelaPartDd key that locates the record to update.
 */
namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaCancelamentoPartDdEstruturaUpdateModel
    {
        public ScaCancelamentoPartDdModel NovosDadosRegistro { get; set; }

        public ScaCancelamentoPartDdBaseModel IdentificadorRegistro { get; set; }
    }
}
