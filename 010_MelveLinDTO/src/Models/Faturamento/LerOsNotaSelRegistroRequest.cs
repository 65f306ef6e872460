/*
 * Extends FatMovimentoCapaBaseModel with an optional NroOS and a Selecionados string.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class LerOsNotaSelRegistroRequest : FatMovimentoCapaBaseModel
    {
        public int? NroOS { get; set; }
        public string Selecionados { get; set; }
    }
}
