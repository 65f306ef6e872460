/*
 * One cash balance row keyed by Empresa, Revenda and the Caixa string. Its amounts are decimal,
 * and DiaEncerrado is text rather than a bool.
 */
namespace MelveLin.DTO.Models.Relatorios.Titulos
{
    public class FinFluxoDeCaixaDadosSaldosCaixaModel
    {
        public string Caixa { get; set; }
        public DateTime DataSaldo { get; set; }
        public string DesCaixa { get; set; }
        public string DiaEncerrado { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public decimal ValorSaldo { get; set; }
        public decimal ValorSaldoOutros { get; set; }
    }
}
