namespace MelveLin.Utils.Model
{
    /// <summary>
    /// A chart as the front end's chart component reads it: the axis labels and the datasets
    /// (PieDataSetModel, LineDataSetModel or BackgroundedDataSetModel items, by chart type).
    /// </summary>
    public class DadosGraficoFormatado
    {
        public IEnumerable<object> datasets { get; set; }
        public List<string> labels { get; set; }
    }

    /// <summary>
    /// One series of a chart: its name and its values.
    /// </summary>
    public abstract class DataSetGraficoModel
    {
        public string label { get; set; }
        public List<decimal> data { get; set; }
    }

    /// <summary>
    /// A pie or doughnut series: one color (and one hover color) per slice.
    /// </summary>
    public class PieDataSetModel : DataSetGraficoModel
    {
        public List<string> backgroundColor { get; set; }
        public List<string> hoverBackgroundColor { get; set; }
    }

    /// <summary>
    /// A line or radar series: one color for the line and its fill.
    /// </summary>
    public class LineDataSetModel : DataSetGraficoModel
    {
        public string borderColor { get; set; }
        public string backgroundColor { get; set; }
        public bool fill { get; set; }
    }

    /// <summary>
    /// A bar series: one color and a darker hover color.
    /// </summary>
    public class BackgroundedDataSetModel : DataSetGraficoModel
    {
        public string backgroundColor { get; set; }
        public string hoverBackgroundColor { get; set; }
    }
}
