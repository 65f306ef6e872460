// Stand-in for Microsoft.Reporting.NETCore (ReportViewerCore.NETCore), the RDLC renderer, which is
// not used from here: the project only imports the namespace. LocalReport keeps its definition path,
// data sources and parameters; Render throws a NotSupportedException saying no RDLC renderer is in
// this build.
using System;
using System.Collections.Generic;

namespace Microsoft.Reporting.NETCore
{
    public class ReportDataSource
    {
        public ReportDataSource(string name, object value) { Name = name; Value = value; }

        public string Name { get; set; }
        public object Value { get; set; }
    }

    public class ReportParameter
    {
        public ReportParameter(string name, string value) { Name = name; Values = new List<string> { value }; }

        public string Name { get; set; }
        public List<string> Values { get; }
    }

    public class LocalReport
    {
        private readonly List<ReportParameter> parameters = new List<ReportParameter>();

        public string ReportPath { get; set; }
        public bool EnableExternalImages { get; set; }
        public IList<ReportDataSource> DataSources { get; } = new List<ReportDataSource>();

        public void SetParameters(IEnumerable<ReportParameter> values) => parameters.AddRange(values);

        public byte[] Render(string format) =>
            throw new NotSupportedException($"The RDLC renderer (Microsoft.Reporting.NETCore) is not available in this build; '{ReportPath}' cannot be rendered as {format}.");
    }
}
