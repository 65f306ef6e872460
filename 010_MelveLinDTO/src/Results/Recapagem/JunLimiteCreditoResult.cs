/*
 * Holds the result of a credit check: the customer, the overdue total and the days in arrears.
 */
namespace MelveLin.DTO.Results.Recapagem
{
    public class JunLimiteCreditoResult
    {
        public JunClienteResult cliente { get; set; }
        public decimal vlTotalVencidas { get; set; }
        public int nrDiasAtraso { get; set; }
    }
}
