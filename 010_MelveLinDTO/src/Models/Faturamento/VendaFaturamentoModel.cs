/*
 * Two strings, Faturamento and Venda, both null until assigned.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class VendaFaturamentoModel
    {
        public string Faturamento { get; set; }
        public string Venda { get; set; }
    }
}
