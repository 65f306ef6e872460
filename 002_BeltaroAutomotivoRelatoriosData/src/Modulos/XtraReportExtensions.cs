using System.IO;
using DevExpress.XtraReports.UI;

namespace Beltaro.Automotivo.Relatorios.Data.Modulos;

public static class XtraReportExtensions
{
    /// <summary>
    /// Retorna o PDF no formato Byte para o report
    /// </summary>
    /// <typeparam name="T">Tipo de objeto da lista a ser exibida</typeparam>
    /// <param name="report">Report</param>
    /// <param name="dataSource">Lista a ser exibida no report</param>
    /// <returns>Report no formato PDF convertido para um array de bytes</returns>
    public static byte[] RetornaPDF<T>(this XtraReport report, IList<T> dataSource)
    {
        report.DataSource = dataSource;

        // Subscribed before the export because the export is what builds the document and raises
        // BeforePrint; attached afterwards, subreports would print without this list.
        report.BeforePrint += (_, _) =>
        {
            // Retorna todos os subRelatorios do relatorio atual
            foreach (XRControl control in report.AllControls<XRSubreport>())
            {
                // Subreports with no ReportSource are skipped, since there is no report to receive
                // the data.
                if (control is XRSubreport subReport && subReport.ReportSource is not null)
                {
                    subReport.ReportSource.DataSource = dataSource;
                }
            }
        };

        using MemoryStream memoryStream = new();
        
        report.ExportToPdf(memoryStream);

        // ToArray returns only the written bytes, not the stream's spare capacity.
        return memoryStream.ToArray();
    }
}
