/*
 * A list of cash balance rows plus a decimal Total. Unlike the bank version, this Total cannot be
 * null.
 */
namespace MelveLin.DTO.Models.Relatorios.Titulos
{
    public class FinFluxoDeCaixaSaldosCaixaModel
    {
        public List<FinFluxoDeCaixaDadosSaldosCaixaModel> SaldoCaixas { get; set; }
        public decimal Total { get; set; }
    }
}
