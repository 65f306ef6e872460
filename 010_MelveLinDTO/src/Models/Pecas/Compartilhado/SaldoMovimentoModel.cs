/*
 * Stock balance before and after a movement, each given as quantity, stock value and retained ICMS
 * value and base.
 */
namespace MelveLin.DTO.Models.Pecas.Compartilhado
{
    public class SaldoItemBaseModel
    {
        public double Quantidade { get; set; }
        public double ValorEstoque { get; set; }
        public double ValIcmsRetido { get; set; }
        public double BaseIcmsRetido { get; set; }
    }

    public class SaldoMovimentoModel
    {
        public SaldoItemBaseModel SaldoInicial { get; set; }

        public SaldoItemBaseModel SaldoFinal { get; set; }
    }
}
