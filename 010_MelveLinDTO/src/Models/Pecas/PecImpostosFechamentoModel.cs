/*
 * Groups the tax amounts for a closing, withheld ISS, ICMS, INSS, PIS and COFINS plus IR, IPI and
 * PCC, as plain doubles with no validation, each defaulting to zero.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class PecImpostosFechamentoModel
    {
        public double ValorIssRetido { get; set; }
        public double ValorIcmsRetido { get; set; }
        public double ValorIcmsComoDesconto { get; set; }
        public double ValorIr { get; set; }
        public double ValorIpi { get; set; }
        public double ValorInssRetido { get; set; }
        public double ValorPisRetido { get; set; }
        public double ValorCofinsRetido { get; set; }
        public double ValorPcc { get; set; }
    }
}
