/*
 * Holds four double rates and a pctBase. None is nullable, so unset values read 0 rather than
 * null.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class RetornaFcOP
    {
        public double aliqICMSUfDestino { get; set; }
        public double aliqICMSUfEnvolvi { get; set; }
        public double aliqICMSCombPobre { get; set; }
        public double aliqDiferimentoICMS { get; set; }
        public double pctBase { get; set; }
    }
}
