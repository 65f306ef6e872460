/*
 * Adds two nullable int fields to FatMovimentoCapaModel, where null stands for no value.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class FatMovimentoCapaBelrorixModel : FatMovimentoCapaModel
    {
        public int? FatOperacao { get; set; }

        public int? FatOperacaoOriginal { get; set; }
    }
}
