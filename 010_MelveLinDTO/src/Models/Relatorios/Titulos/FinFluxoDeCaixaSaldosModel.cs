/*
 * Holds the bank and cash balance groups side by side, and either may be null.
 */
namespace MelveLin.DTO.Models.Relatorios.Titulos
{
    public class FinFluxoDeCaixaSaldosModel
    {
        public FinFluxoDeCaixaSaldosBancoModel SaldoBanco { get; set; }
        public FinFluxoDeCaixaSaldosCaixaModel SaldoCaixa { get; set; }
    }
}
