namespace MelveLin.Utils.Model
{
    /// <summary>
    /// The data of a chart before FuncoesDashboard formats it: one series (list of values) per
    /// entry of LabelsChave, the axis labels, the chart type ("bar", "horizontalBar", "line",
    /// "radar", "pie", "doughnut") and, for lines, whether the area under them is filled.
    /// </summary>
    public class DadosGraficoModel
    {
        public List<List<decimal>> Dataset { get; set; }
        public List<string> LabelsChave { get; set; }
        public List<string> labels { get; set; }
        public string TipoGrafico { get; set; }
        public bool fill { get; set; }
    }
}
