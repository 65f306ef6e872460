/*
 * Pairs new cost-record data with the identifying fields of the record being changed. Its two
 * property types match the two OfiIndRefCustoIndUpdateModel constructor parameters.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class OfiIndRefCustoIndEstruturaUpdateModel
    {
        public OfiIndRefCustoIndModel NovosDadosRegistro { get; set; }
        public OfiIndRefCustoIndBaseModel IdentificadorRegistro { get; set; }
    }
}
