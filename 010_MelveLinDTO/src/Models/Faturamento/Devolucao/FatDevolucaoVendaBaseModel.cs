/*
 * Holds only the Id used to find a FatDevolucaoVenda row.
 */
namespace MelveLin.DTO.Models.Faturamento.Devolucao
{
    public class FatDevolucaoVendaBaseModel
    {
        public int Id { get; set; }
    }
}
