/*
 * Pairs new record data with the identifying fields of the record being changed. Its two property
 * types match the two OfiIndRefNfTransfUpdateModel constructor parameters.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class OfiIndRefNfTransfEstruturaUpdateModel
    {
        public OfiIndRefNfTransfModel NovosDadosRegistro { get; set; }
        public OfiIndRefNfTransfBaseModel IdentificadorRegistro { get; set; }
    }
}
