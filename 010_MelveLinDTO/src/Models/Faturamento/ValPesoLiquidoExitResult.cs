
/*
 * Returns three nullable amounts, ValTxsiscomex, ValDespAduaneira and ValAfrmm, and none of them
 * is the ValPesoLiquido sent in.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class ValPesoLiquidoExitResult
    {

        public decimal? ValTxsiscomex { get; set; }
        public decimal? ValDespAduaneira { get; set; }
        public decimal? ValAfrmm { get; set; }
    }
}
