/*
 * Pairs a NomeFamilia with a decimal Quantidade count.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class VendaVeiculosModel
    {
        public string NomeFamilia { get; set; }
        public decimal Quantidade { get; set; }
    }
}
