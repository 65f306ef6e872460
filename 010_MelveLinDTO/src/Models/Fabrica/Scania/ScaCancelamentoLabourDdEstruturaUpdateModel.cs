/*
 * Pairs new values with the IdCancelaLabourDd key that locates the record to update.
 */
namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaCancelamentoLabourDdEstruturaUpdateModel
    {
        public ScaCancelamentoLabourDdModel NovosDadosRegistro { get; set; }

        public ScaCancelamentoLabourDdBaseModel IdentificadorRegistro { get; set; }
    }
}
