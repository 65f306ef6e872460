/*
 * A list of bank balance rows plus a Total that is a nullable double.
 */
namespace MelveLin.DTO.Models.Relatorios.Titulos
{
    public class FinFluxoDeCaixaSaldosBancoModel
    {
        public double? Total { get; set; }
        public List<FinFluxoDeCaixaDadosSaldosBancoModel> SaldoBancos { get; set; }
    }
}
