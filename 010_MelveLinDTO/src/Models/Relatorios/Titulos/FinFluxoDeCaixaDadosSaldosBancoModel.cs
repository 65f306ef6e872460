/*
 * One bank balance. TotalSaldo and DataBanco are nullable, ValorRemessa is not, and all amounts
 * are double.
 */
namespace MelveLin.DTO.Models.Relatorios.Titulos
{
    public class FinFluxoDeCaixaDadosSaldosBancoModel
    {
        public double? TotalSaldo { get; set; }
        public int Banco { get; set; }
        public DateTime? DataBanco { get; set; }
        public string Nome { get; set; }
        public double ValorRemessa { get; set; }
    }
}
