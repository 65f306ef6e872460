/*
 * Groups text labels, decimal amounts, int counts and day figures; MediaDiasAtraso alone is a
 * nullable double, so an average can be absent while DiasAtraso, an int, always has a value.
 */
namespace MelveLin.DTO.Requests.Geral
{
    public class CabecalhoRelatorioHistoricoClientesTitulos
    {
        public string NomeFantasia { get; set; }
        public string NomeCliente { get; set; }
        public string Periodo { get; set;  }
        public decimal SaldoVlrPago { get; set; }
        public decimal SaldoVencidas { get; set; }
        public decimal SaldoAVencer { get; set; }
        public decimal TotalTitulos { get; set; }
        public int QtdPgVencidos { get; set; }
        public int QtdPgVencer { get; set; }
        public double? MediaDiasAtraso { get; set; }
        public int DiasAtraso { get; set; }
    }
}
