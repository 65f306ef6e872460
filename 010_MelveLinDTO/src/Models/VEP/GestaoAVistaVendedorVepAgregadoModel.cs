/*
 * Wraps the full indicator set with sales and profit projections as decimals.
 */
namespace MelveLin.DTO.Models.VEP
{
    public class GestaoAVistaVendedorVepAgregadoModel
    {
        public GestaoAVistaVendedorVepModel Resultado { get; set; }
        public decimal ProjecaoVendas { get; set; }
        public decimal ProjecaoLucro { get; set; }
    }
}
