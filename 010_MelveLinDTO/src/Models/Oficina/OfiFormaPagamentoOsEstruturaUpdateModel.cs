/*
 * Pairs new record data with the identifying fields of the record being changed. Its two property
 * types match the two OfiFormaPagamentoOsUpdateModel constructor parameters.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class OfiFormaPagamentoOsEstruturaUpdateModel
    {
        public OfiFormaPagamentoOsModel NovosDadosRegistro { get; set; }
        public OfiFormaPagamentoOsBaseModel IdentificadorRegistro { get; set; }
    }
}
