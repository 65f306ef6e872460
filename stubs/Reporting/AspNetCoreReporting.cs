// Stand-in for AspNetCore.Reporting (the RDLC LocalReport renderer for .NET Core), which no registry
// reachable here serves. Only the members the project calls. The RDLC renderer itself is not rebuilt:
// LocalReport keeps the report path, the data sources and the parameters, checks that the .rdlc file
// exists (FileNotFoundException otherwise), and Execute then throws a ReportRenderingNotAvailableException
// (a NotSupportedException) that says no RDLC renderer is in this build — the callers' error handling
// turns it into an error answer. The private field "localReport" with EnableExternalImages is kept
// because RelatoriosModulo sets it by reflection.
using System;
using System.Collections.Generic;
using System.IO;

namespace AspNetCore.Reporting
{
    /// <summary>The output formats. PDF and EXCEL are the spellings some callers use.</summary>
    public enum RenderType
    {
        Pdf = 1,
        Excel = 2,
        ExcelOpenXml = 3,
        Word = 4,
        WordOpenXml = 5,
        Html = 6,
        Image = 7,
        PDF = Pdf,
        EXCEL = Excel,
    }

    /// <summary>Thrown by Execute: no RDLC renderer here.</summary>
    public class ReportRenderingNotAvailableException : NotSupportedException
    {
        public ReportRenderingNotAvailableException(string message) : base(message) { }
    }

    public class ReportResult
    {
        public ReportResult(byte[] mainStream, string mimeType, string extension)
        {
            MainStream = mainStream;
            MimeType = mimeType;
            Extension = extension;
        }

        public byte[] MainStream { get; }
        public string MimeType { get; }
        public string Extension { get; }
        public int PageCount { get; set; }
    }

    public class LocalReport
    {
        /// <summary>The core report's settings (read by reflection in RelatoriosModulo).</summary>
        private readonly CoreReport localReport = new CoreReport();

        private readonly Dictionary<string, object> dataSources = new Dictionary<string, object>();

        public LocalReport(string reportPath)
        {
            localReport.ReportPath = reportPath ?? throw new ArgumentNullException(nameof(reportPath));
        }

        public string ReportPath => localReport.ReportPath;

        public IReadOnlyDictionary<string, object> DataSources => dataSources;

        /// <summary>Adds (or replaces) the data source the RDLC names dataSetName.</summary>
        public void AddDataSource(string dataSetName, object dataSource)
        {
            dataSources[dataSetName] = dataSource;
        }

        public ReportResult Execute(RenderType renderType, int pageIndex = 1, Dictionary<string, string> parameters = null, string findString = "")
        {
            if (!File.Exists(localReport.ReportPath))
                throw new FileNotFoundException("Report definition not found: " + localReport.ReportPath, localReport.ReportPath);
            throw new ReportRenderingNotAvailableException(
                $"The RDLC renderer (AspNetCore.Reporting) is not available in this build; report '{Path.GetFileNameWithoutExtension(localReport.ReportPath)}' cannot be rendered as {renderType}.");
        }

        private sealed class CoreReport
        {
            public string ReportPath { get; set; }
            public bool EnableExternalImages { get; set; }
        }
    }
}

namespace AspNetCore.Reporting.ReportExecutionService
{
    /// <summary>The report server's page settings (the namespace is imported; no member is called).</summary>
    public class PageSettings
    {
        public double PaperWidth { get; set; }
        public double PaperHeight { get; set; }
    }
}
