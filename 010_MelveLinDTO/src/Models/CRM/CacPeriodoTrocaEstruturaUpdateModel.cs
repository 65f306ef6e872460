/*
 * Pairs a full CacPeriodoTrocaModel with a CacPeriodoTrocaBaseModel that holds only the key
 * fields.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class CacPeriodoTrocaEstruturaUpdateModel
    {
        public CacPeriodoTrocaModel NovosDadosRegistro { get; set; }
        public CacPeriodoTrocaBaseModel IdentificadorRegistro { get; set; }
    }
}
