/*
 * Two single-char flags. An unset char holds '\0', not a letter.
 */
namespace MelveLin.DTO.Models.Financeiro
{
    public class SomarVendasModel
    {
        public char SomarVendasNaoRealizadas { get; set; }
        public char SomarVendasOrcamentos { get; set; }
    }
}
