/*
 * Describes one spreadsheet: its name, its list of InformacaoPlanilha cells, and its merged-cell
 * ranges kept in one string.
 */
using MelveLin.Utils.Excel;

namespace MelveLin.DTO.Models.Fabrica.Scania

{
    public class PlanilhaModel
    {
        public List<InformacaoPlanilha> Celulas { get; set; }
        public string NomePlanilha { get; set; }
        public string ExcelMergedCells { get; set; }
    }
}
