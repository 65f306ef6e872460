/*
 * Extends ManipulaNotaEntradaModel and adds RegistroOriginal, of type FatMovimentoCapaBaseModel,
 * beside the inherited RegistroAtual.
 */
using MelveLin.DTO.Models.Faturamento;

namespace MelveLin.DTO.Models.Geral
{
    public class AlteraNotaEntradaModel : ManipulaNotaEntradaModel
    {
        public FatMovimentoCapaBaseModel RegistroOriginal { get; set; }
    }
}
