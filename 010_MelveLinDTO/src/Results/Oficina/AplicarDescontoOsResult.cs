/*
 * Returns a service-order discount split into labor (Mo) and parts (Peca), each as a percentage
 * and a value. The BeltaroPromo group is a parallel set, and the net totals are nullable.
 */
namespace MelveLin.DTO.Results.Oficina;

public class AplicarDescontoOsResult
{
    public decimal PerDescontoMo { get; set; }
    public decimal ValDescontoMo { get; set; }
    public decimal PerDescontoPeca { get; set; }
    public decimal ValDescontoPeca { get; set; }
    public decimal PerDescontoMoBeltaroPromo { get; set; }
    public decimal ValDescontoMoBeltaroPromo { get; set; }
    public decimal PerDescontoPecaBeltaroPromo { get; set; }
    public decimal ValDescontoPecaBeltaroPromo { get; set; }
    public decimal? ValLiquidoPecas { get; set; }
    public decimal? ValLiquidoMo { get; set; }
    public decimal? ValTotalLiquido { get; set; }
}
