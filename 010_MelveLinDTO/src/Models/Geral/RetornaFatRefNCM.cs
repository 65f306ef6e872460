/*
 * Pairs an int CodTributacaoDest with a CodBenefFiscal string. It has no logic.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class RetornaFatRefNCM
    {
        public int CodTributacaoDest { get; set; }
        public string CodBenefFiscal { get; set; }

    }
}
