
/*
 * Carries the note variables and the item's nullable ValPesoLiquido.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class ValPesoLiquidoExitRequest
    {
        public VariaveisDinamicasItemNota Variaveis { get; set; }
        public decimal? ValPesoLiquido { get; set; }
    }
}
