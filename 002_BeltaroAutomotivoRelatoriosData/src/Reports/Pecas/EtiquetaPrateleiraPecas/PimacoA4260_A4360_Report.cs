/*
 * Lays out an A4 sheet of shelf labels, three per row filled across then down, with one label for
 * each ItensEtiqueta entry showing its code, location and description.
 */
namespace Beltaro.Automotivo.Relatorios.Data.Reports.Pecas.EtiquetaPrateleiraPecas
{
    public partial class PimacoA4260_A4360_Report : DevExpress.XtraReports.UI.XtraReport
    {
        public PimacoA4260_A4360_Report()
        {
            // Builds the bands, label table and object data source, so it must run before the
            // report is printed or given data.
            InitializeComponent();
        }
    }
}
