/*
 * Four totals whose types match the summary model's fields of the same names: an int item count
 * and doubles for the rest.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class RelatorioEmiteOrdemCompraTotalizadorModel
    {
        public int TotalQtdeItens { get; set; }
        public double TotalQtdeSugerida { get; set; }
        public double TotalQtdeInformada { get; set; }
        public double TotalPrecoRepos { get; set; }
    }
}
