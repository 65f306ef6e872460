/*
 * Holds only the Id used to find a FatDevolucaoCompra row.
 */
namespace MelveLin.DTO.Models.Faturamento.Devolucao
{
    public class FatDevolucaoCompraBaseModel
    {
        public int Id { get; set; }
    }
}
