/*
 * Returns Operacao and Usuario ids with a Dta_Emissao date that cannot be null.
 */
namespace MelveLin.DTO.Models.Financeiro
{
    public class ConsultaLancamentoSaldoResponse
    {
        public int Operacao { get; set; }
        public int Usuario { get; set; }
        public DateTime Dta_Emissao { get; set; }
    }
}
