/*
 * Adds optional KmTroca and DiasTroca limits; either may be null.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class FatClientePeriodoTrocaModel : FatClientePeriodoTrocaBaseModel
    {
        public int? KmTroca { get; set; }
        public int? DiasTroca { get; set; }
    }
}
