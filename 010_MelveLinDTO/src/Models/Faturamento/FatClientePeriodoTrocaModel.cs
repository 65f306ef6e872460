namespace MelveLin.DTO.Models.Faturamento
{
    public class FatClientePeriodoTrocaModel : FatClientePeriodoTrocaBaseModel
    {
        public string KmTroca { get; set; }
        public string DiasTroca { get; set; }
    }
}
