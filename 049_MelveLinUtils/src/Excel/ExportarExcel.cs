using ClosedXML.Excel;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Linq;

namespace MelveLin.Utils.Excel
{
    /// <summary>
    /// Writes a list of records to a one-sheet workbook (.xlsx): a header row with the public
    /// property names of the first record, then one row per record.
    /// </summary>
    public class ExportarExcel
    {
        public byte[] GerarPlanilha(object[] dados)
        {
            using var workbook = new XLWorkbook();
            var planilha = workbook.Worksheets.Add("Planilha1");

            // The records come from the request body as JSON objects (JObject) or from code as plain objects.
            var registros = (dados ?? new object[0]).Where(x => x != null).Select(x => x as JObject ?? JObject.FromObject(x)).ToList();
            if (registros.Count > 0)
            {
                var colunas = registros[0].Properties().Select(p => p.Name).ToList();

                for (int coluna = 0; coluna < colunas.Count; coluna++)
                {
                    planilha.Cell(1, coluna + 1).Value = colunas[coluna];
                }
                planilha.Row(1).Style.Font.Bold = true;

                int linha = 2;
                foreach (var registro in registros)
                {
                    for (int coluna = 0; coluna < colunas.Count; coluna++)
                    {
                        // A record without one of the columns leaves its cell empty.
                        var valor = registro[colunas[coluna]];
                        planilha.Cell(linha, coluna + 1).Value = XLCellValue.FromObject(valor is JValue simples ? simples.Value : valor?.ToString());
                    }
                    linha++;
                }

                planilha.Columns().AdjustToContents();
            }

            using var memoria = new MemoryStream();
            workbook.SaveAs(memoria);
            return memoria.ToArray();
        }
    }
}
