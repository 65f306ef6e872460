using ClosedXML.Excel;
using System;
using System.IO;
using System.Linq;
using System.Reflection;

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

            var primeiro = dados?.FirstOrDefault(x => x != null);
            if (primeiro != null)
            {
                var propriedades = primeiro.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                                           .Where(p => p.GetIndexParameters().Length == 0)
                                           .ToArray();

                for (int coluna = 0; coluna < propriedades.Length; coluna++)
                {
                    planilha.Cell(1, coluna + 1).Value = propriedades[coluna].Name;
                }
                planilha.Row(1).Style.Font.Bold = true;

                int linha = 2;
                foreach (var registro in dados.Where(x => x != null))
                {
                    for (int coluna = 0; coluna < propriedades.Length; coluna++)
                    {
                        // A record of another type leaves the cells of the properties it lacks empty.
                        var propriedade = registro.GetType().GetProperty(propriedades[coluna].Name);
                        var valor = propriedade?.GetValue(registro);
                        planilha.Cell(linha, coluna + 1).Value = XLCellValue.FromObject(valor);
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
