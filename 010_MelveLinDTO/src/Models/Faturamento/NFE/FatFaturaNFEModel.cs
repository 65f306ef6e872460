/*
 * Three decimal amounts per NroFatura; nothing here derives ValorLiquido from ValorOrigem and
 * ValorDesconto.
 */
namespace MelveLin.DTO.Models.Faturamento.NFE
{
    public class FatFaturaNFEModel
    {
        public string NroFatura { get; set; }
        public decimal ValorOrigem { get; set; }
        public decimal ValorDesconto { get; set; }
        public decimal ValorLiquido { get; set; }
    }
}
