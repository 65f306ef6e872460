/*
 * Holds an ICMS base, substitution and fiscal operation flags, and a BCRedIsenOut string.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class SelPecaPaiTributacao
    {
        public double BaseICM { get; set; }
        public char Substituicao { get; set; }
        public char OperacaoFiscal { get; set; }
        public string BCRedIsenOut { get; set; }
    }
}
