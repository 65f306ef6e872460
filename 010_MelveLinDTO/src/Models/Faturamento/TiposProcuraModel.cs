/*
 * Pairs a TipoProcura string with a decimal Quantidade.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class TiposProcuraModel
    {
        public decimal Quantidade { get; set; }
        public string TipoProcura { get; set; }
    }
}
