/*
 * Pairs the new data of a record with the key of the record to change.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class PecMovInternaEstruturaUpdateModel
    {
        public PecMovInternaModel NovosDadosRegistro { get; set; }
        public PecMovInternaBaseModel IdentificadorRegistro { get; set; }
    }
}
