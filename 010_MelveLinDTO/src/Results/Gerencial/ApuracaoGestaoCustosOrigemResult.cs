/*
 * Per-origin version of the budget check, with the same ValorOrcado rule but no usage percentage.
 */
namespace MelveLin.DTO.Results.Gerencial;

public class ApuracaoGestaoCustosOrigemResult 
{
    public int Empresa { get; set; }
    public int Revenda { get; set; }
    public int Departamento { get; set; }
    public int Origem { get; set; }
    public string DesOrigem { get; set; }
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

            // Null gives 0, 'L' uses Lucro, and any other letter uses Venda: Lucro 800 at 10
            // percent gives 80.
            return CalculoSobre == 'L' ? 
                Lucro * PercentualTotal / 100 : 
                Venda * PercentualTotal / 100;
        }
    }

    public decimal ValorUtilizado { get; set; } = 0;
    /// <summary>
    /// Saldo below zero means usage passed the budget.
    /// </summary>
    public decimal Saldo => ValorOrcado - ValorUtilizado;
}
