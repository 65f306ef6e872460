namespace MelveLin.DTO.Models.Faturamento.Devolucao
{
    public class FatDevolucaoVendaModel : FatDevolucaoVendaBaseModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
    }
}
