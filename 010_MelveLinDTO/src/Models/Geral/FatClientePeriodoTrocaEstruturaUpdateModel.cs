/*
 * Pairs new FatClientePeriodoTrocaModel values with a base-model identifier, so the row to change
 * is located separately from its new contents.
 */
using MelveLin.DTO.Models.Faturamento;

namespace MelveLin.DTO.Models.Geral
{
    public class FatClientePeriodoTrocaEstruturaUpdateModel
    {
        public FatClientePeriodoTrocaModel NovosDadosRegistro { get; set; }
        public FatClientePeriodoTrocaBaseModel IdentificadorRegistro { get; set; }
    }
}
