/*
 * Holds the two integer counts Finalizados and Vendas.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class AproveitamentoVendasModel
    {
        public int Finalizados { get; set; }
        public int Vendas { get; set; }
    }
}
