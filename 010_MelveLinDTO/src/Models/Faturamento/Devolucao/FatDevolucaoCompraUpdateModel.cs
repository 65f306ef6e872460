namespace MelveLin.DTO.Models.Faturamento.Devolucao
{
    public class FatDevolucaoCompraUpdateModel
    {
    }
}
