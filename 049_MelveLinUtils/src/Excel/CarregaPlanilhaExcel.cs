/*
 * Turns a list of cell descriptions into a spreadsheet with ClosedXML and returns the file as
 * bytes. Both GerarArquivo paths write cells through Escreve, which places each value, merges
 * ranges and passes the chosen ExcelStyle to Aplica. The template path writes into the first sheet
 * of an existing workbook instead of a new one. The result is the saved workbook, or for SVC the
 * used range rendered as semicolon-separated UTF-8 text.
 */
using ClosedXML.Excel;
using System;
using System.IO;
using System.Text;

namespace MelveLin.Utils.Excel
{
    /// <summary>
    /// Writes the cells of a PlanilhaExcel (or fills a template workbook) and returns the file's bytes.
    /// </summary>
    public class CarregaPlanilhaExcel
    {
        public byte[] GerarArquivo(PlanilhaExcel planilha)
        {
            return GerarArquivo(planilha, false);
        }

        /// <summary>
        /// Builds the sheet from its cells. ajustarColunas fits the columns to their contents;
        /// carregaFormulasManuais loads the text cells written as formulas ("=...") as formulas.
        /// XLS and XLSX are both written as Office Open XML (ClosedXML writes no binary .xls); SVC
        /// gives a ';'-separated text file.
        /// </summary>
        public byte[] GerarArquivo(PlanilhaExcel planilha, bool ajustarColunas = false, bool carregaFormulasManuais = false)
        {
            using var workbook = new XLWorkbook();
            // A blank name becomes "Plan1". ClosedXML refuses sheet names longer than 31
            // characters, so a 40-character name keeps its first 31.
            var nome = string.IsNullOrWhiteSpace(planilha.Model.NomePlanilha) ? "Plan1" : planilha.Model.NomePlanilha;
            var sheet = workbook.Worksheets.Add(nome.Length > 31 ? nome.Substring(0, 31) : nome);
            Escreve(sheet, planilha.Model.Celulas);
            // Runs after Escreve so every written cell is seen. A text cell "=SUM(A1:A3)" becomes
            // the formula SUM(A1:A3), with the leading '=' dropped.
            if (carregaFormulasManuais)
                foreach (var cell in sheet.CellsUsed(c => c.DataType == XLDataType.Text && c.GetString().StartsWith("=")))
                    cell.FormulaA1 = cell.GetString().Substring(1);
            // Widths are fitted last, after values and loaded formulas are in place.
            if (ajustarColunas)
                sheet.Columns().AdjustToContents();

            // The CSV path returns before SaveAs; the using declaration disposes the workbook
            // either way.
            if (planilha.FileExtension == ExcelFileExtension.SVC)
                return Csv(sheet);

            using var memoria = new MemoryStream();
            workbook.SaveAs(memoria);
            return memoria.ToArray();
        }

        /// <summary>Writes the cells on the first sheet of a template workbook (.xlsx bytes).</summary>
        public byte[] GerarArquivo(byte[] template, List<InformacaoPlanilha> celulas)
        {
            // Only the first sheet is written. The template's other sheets, and its cells outside
            // the given positions, stay as they were.
            using var entrada = new MemoryStream(template);
            using var workbook = new XLWorkbook(entrada);
            Escreve(workbook.Worksheet(1), celulas);
            using var memoria = new MemoryStream();
            workbook.SaveAs(memoria);
            return memoria.ToArray();
        }

        private static void Escreve(IXLWorksheet sheet, IEnumerable<InformacaoPlanilha> celulas)
        {
            // A null list writes nothing.
            foreach (var info in celulas ?? Enumerable.Empty<InformacaoPlanilha>())
            {
                var cell = sheet.Cell(info.Linha, info.Coluna);
                cell.Value = XLCellValue.FromObject(info.Valor);
                // A string value in this case also gets the text number format "@".
                if (info.SuppressErrorIgnoredNumberStored && info.Valor is string)
                    cell.Style.NumberFormat.Format = "@";

                IXLStyle style = cell.Style;
                // A merge needs both the flag and Mesclada. The style is then taken from the whole
                // range, so the style, bold, format and lock below apply to every merged cell, not
                // only the top-left one.
                if (info.Merge && info.Mesclada != null)
                {
                    var range = sheet.Range(info.Mesclada.FirstRow, info.Mesclada.FirstCol, info.Mesclada.LastRow, info.Mesclada.LastCol);
                    range.Merge();
                    style = range.Style;
                }

                // Aplica runs first, so the explicit Negrito, Formato and copy flags set
                // afterwards override what the style chose. For example, a TEXTO style sets "@",
                // and a Formato of "0.00" replaces it.
                Aplica(style, info.Estilo);
                if (info.Negrito) style.Font.Bold = true;
                if (!string.IsNullOrEmpty(info.Formato))
                {
                    // A DateTime value takes Formato as a date format; any other value takes it as
                    // a number format.
                    if (info.Valor is DateTime) style.DateFormat.Format = info.Formato;
                    else style.NumberFormat.Format = info.Formato;
                }
                // Unlocking only takes effect once sheet protection is turned on; it lets this
                // cell be edited on a protected sheet.
                if (info.IsCellCopiable) style.Protection.Locked = false;
            }
        }

        /// <summary>
        /// The report styles, by what their names say: titles large and bold, headers bold on grey
        /// with borders, centred styles centred, border styles with a thin border all round.
        /// </summary>
        private static void Aplica(IXLStyle s, ExcelStyle estilo)
        {
            // Styling is decided by substrings of the upper-cased enum member name, so renaming or
            // adding an ExcelStyle member can change how it looks. Default and Nullable return
            // before anything is set, even the vertical centring.
            var nome = estilo.ToString().ToUpperInvariant();
            if (estilo == ExcelStyle.Default || estilo == ExcelStyle.Nullable) return;

            if (nome.StartsWith("TITULO") || nome.StartsWith("TITLE") || nome == "CABECALHOTITULO" || nome == "HEADERTITLE")
            {
                s.Font.Bold = true;
                s.Font.FontSize = nome.Contains("02") || nome == "SUBTITULO" ? 12 : 14;
            }
            // && binds tighter than ||, so COLUNA counts only when DADOS is absent, while every
            // other term counts on its own.
            if (nome.Contains("HEAD") || nome.Contains("CABECALHO") || nome.Contains("COLUNA") && !nome.Contains("DADOS")
                || nome.Contains("BOLD") || nome.Contains("NEGRITO") || nome == "SUBTITULO")
                s.Font.Bold = true;
            // A name containing BLUE gets the #1F4E78 fill and white text; the others get light
            // grey. CABECALHOCELULAESQUERDA is excluded here but is still made bold above.
            if (nome.Contains("HEAD") || nome.Contains("TITULOCOLUNAS") || nome == "COLUNA" || nome.StartsWith("CABECALHO") && nome != "CABECALHOCELULAESQUERDA")
                s.Fill.BackgroundColor = nome.Contains("BLUE") ? XLColor.FromHtml("#1F4E78") : XLColor.LightGray;
            if (nome.Contains("BLUE")) s.Font.FontColor = XLColor.White;
            if (nome == "LINHAPADRAOCINZA") s.Fill.BackgroundColor = XLColor.FromHtml("#F2F2F2");
            if (nome.Contains("BORDER") || nome.Contains("HEAD") || nome.Contains("COLUNA") || nome.Contains("LINHA") || nome.Contains("ROW")
                || nome.Contains("_500") || nome == "STANDARD" || nome.StartsWith("DETAIL") || nome == "STRINGSTYLE" || nome == "CURSOR")
                s.Border.OutsideBorder = XLBorderStyleValues.Thin;
            if (nome.Contains("CENTR") || nome.Contains("CENTER") || nome.Contains("HEAD") || nome.Contains("TITULOCOLUNAS"))
                s.Alignment.Horizontal = XLAlignmentHorizontalValues.Center;
            // This test runs after the centring one, so a name holding both CENTER and LEFT ends
            // up left-aligned.
            if (nome.Contains("LEFT") || nome.Contains("ESQUERDA"))
                s.Alignment.Horizontal = XLAlignmentHorizontalValues.Left;
            if (nome.Contains("_500") || nome.Contains("WRAP")) s.Alignment.WrapText = true;
            s.Alignment.Vertical = XLAlignmentVerticalValues.Center;
            if (nome == "NAOPROTEGIDO_CENTRALIZADO") s.Protection.Locked = false;
            if (nome == "LINK") { s.Font.FontColor = XLColor.Blue; s.Font.Underline = XLFontUnderlineValues.Single; }
            if (nome == "STRINGSTYLE" || nome == "TEXTO" || nome == "TEXT" || nome == "ROW_TEXTO" || nome == "DOCTO") s.NumberFormat.Format = "@";
        }

        /// <summary>
        /// An empty sheet has no used range and yields an empty array. Each row becomes one line of
        /// formatted cell texts joined by ';'. Any ';' inside a value is turned into ',' so the
        /// columns stay aligned: "a;b" is written as "a,b".
        /// </summary>
        private static byte[] Csv(IXLWorksheet sheet)
        {
            var texto = new StringBuilder();
            var usado = sheet.RangeUsed();
            if (usado != null)
                foreach (var row in usado.Rows())
                    texto.AppendLine(string.Join(";", row.Cells().Select(c => c.GetFormattedString().Replace(";", ","))));
            return Encoding.UTF8.GetBytes(texto.ToString());
        }
    }
}
