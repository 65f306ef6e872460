/*
 * Pairs new record data with the identifying fields of the record being changed. Its two property
 * types match the two OfiIndRefUpdateModel constructor parameters.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class OfiIndRefEstruturaUpdateModel
    {
        public OfiIndRefModel NovosDadosRegistro { get; set; }
        public OfiIndRefBaseModel IdentificadorRegistro { get; set; }
    }
}
