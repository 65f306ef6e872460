/*
 * Pairs the replacement data for a movement header with the values identifying the record it
 * replaces.
 */
using MelveLin.DTO.Models.Faturamento;

namespace MelveLin.DTO.Models.Geral
{
    public class FatMovimentoCapaEstruturaUpdateModel
    {
        public FatMovimentoCapaModel NovosDadosRegistro { get; set; }
        public FatMovimentoCapaBaseModel IdentificadorRegistro { get; set; }
    }
}
