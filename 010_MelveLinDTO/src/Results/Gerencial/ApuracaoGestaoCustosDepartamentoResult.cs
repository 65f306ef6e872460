/*
 * Per-department budget check: a percentage of profit or of sales gives the budget, and usage is
 * measured against it.
 */
namespace MelveLin.DTO.Results.Gerencial;

public class ApuracaoGestaoCustosDepartamentoResult 
{
    public int Empresa { get; set; }
    public int Revenda { get; set; }
    public int Departamento { get; set; }
    public string DepartamentoNome { get; set; }
    public char? CalculoSobre { get; set; }
    public decimal Venda { get; set; } = 0;
    public decimal Lucro { get; set; } = 0;
        
    public decimal PercentualTotal { get; set; } = 0;
    public decimal ValorOrcado
    {
        get
        {
            if (CalculoSobre == null)
            {
                return 0;
            }

            // 'L' selects profit, and any other non-null letter selects sales: Venda 2000 with
            // PercentualTotal 5 gives 100.
            return CalculoSobre == 'L' ? 
                Lucro * PercentualTotal / 100 : 
                Venda * PercentualTotal / 100;
        }
    }

    public decimal ValorUtilizado { get; set; } = 0;
    public decimal PercentualUtilizado
    {
        get
        {
            if (CalculoSobre == null) {
                return 0;
            }

            var divisor = CalculoSobre == 'L' ? Lucro : Venda;
            // Guards against DivideByZeroException; for example, ValorUtilizado 50 over Venda 2000
            // gives 2.5.
            if (divisor == 0) {
                return 0;
            }
                
            return CalculoSobre == 'L' ? ValorUtilizado * 100 / Lucro : ValorUtilizado * 100 / Venda;
        }
    }

    /// <summary>
    /// Goes negative once usage exceeds the budget.
    /// </summary>
    public decimal Saldo => ValorOrcado - ValorUtilizado;
}
