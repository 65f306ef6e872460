/*
 * Totals parts and services values and costs; Venda and Lucro are recomputed on every read, e.g.
 * 100+50-60-20 gives Lucro 70.
 */
namespace MelveLin.DTO.Results.Gerencial;

public class ApuracaoGestaoCustoResult 
{
    public decimal ValorPecas { get; set; } = 0;
    public decimal CustoPecas { get; set; } = 0;
    public decimal ValorServicos { get; set; } = 0;
    public decimal CustoServicos { get; set; } = 0;
    public decimal Venda => ValorPecas + ValorServicos;
    public decimal Lucro => ValorPecas + ValorServicos - CustoPecas - CustoServicos;
}
