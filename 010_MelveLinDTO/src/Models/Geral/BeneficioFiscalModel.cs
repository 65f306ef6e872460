/*
 * Plain data holder pairing an integer CodigoTributacao with a string CodBenefFiscal. It has no
 * logic.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class BeneficioFiscalModel
    {
        public int CodigoTributacao { get; set; }
        public string CodBenefFiscal { get; set; }
    }
}
