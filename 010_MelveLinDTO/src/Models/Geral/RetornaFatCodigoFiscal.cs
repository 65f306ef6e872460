/*
 * Pairs an int codTributacao with a string codBenefFiscal. Its lower-case names differ from
 * BeneficioFiscalModel.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class RetornaFatCodigoFiscal
    {
        public int codTributacao { get; set; }
        public string codBenefFiscal { get; set; }
    }
}
