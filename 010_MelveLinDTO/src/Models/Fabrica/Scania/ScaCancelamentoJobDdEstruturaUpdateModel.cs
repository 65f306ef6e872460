/*
 * Pairs new values with the IdCancelaJobDd key that locates the record to update.
 */
namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaCancelamentoJobDdEstruturaUpdateModel
    {
        public ScaCancelamentoJobDdModel NovosDadosRegistro { get; set; }

        public ScaCancelamentoJobDdBaseModel IdentificadorRegistro { get; set; }
    }
}
