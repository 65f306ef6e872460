using NPOI.SS.UserModel;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace MelveLin.Utils.Excel
{
    /// <summary>
    /// Reads the first sheet of an uploaded workbook (.xls or .xlsx) row by row and the typed value of a cell.
    /// A missing or blank cell reads as null.
    /// </summary>
    public static class LerPlanilhaExcel
    {
        /// <summary>
        /// Maps every row of the first sheet with mapper; with possuiCabecalho the first row (the column titles)
        /// is skipped. Rows that do not exist in the sheet are skipped.
        /// </summary>
        public static List<T> ObterDados<T>(Stream arquivo, Func<IRow, T> mapper, bool possuiCabecalho)
        {
            var dados = new List<T>();
            var workbook = WorkbookFactory.Create(arquivo);
            var sheet = workbook.GetSheetAt(0);

            for (int linha = possuiCabecalho ? 1 : 0; linha <= sheet.LastRowNum; linha++)
            {
                var row = sheet.GetRow(linha);
                if (row == null)
                    continue;

                dados.Add(mapper(row));
            }

            return dados;
        }

        /// <summary>
        /// The cell's text as the sheet shows it, trimmed; null when the cell is missing or blank.
        /// </summary>
        public static string ObterString(IRow row, int coluna)
        {
            var cell = row.GetCell(coluna);
            if (cell == null)
                return null;

            var texto = new DataFormatter(CultureInfo.CurrentCulture).FormatCellValue(cell)?.Trim();
            return string.IsNullOrEmpty(texto) ? null : texto;
        }

        /// <summary>
        /// A numeric cell's whole value, or the cell's text read as a whole number; null when blank.
        /// </summary>
        public static long? ObterLong(IRow row, int coluna)
        {
            var cell = row.GetCell(coluna);
            if (cell == null)
                return null;

            if (cell.CellType == CellType.Numeric || (cell.CellType == CellType.Formula && cell.CachedFormulaResultType == CellType.Numeric))
                return (long)cell.NumericCellValue;

            var texto = ObterString(row, coluna);
            return string.IsNullOrEmpty(texto) ? null : long.Parse(texto, NumberStyles.Integer, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A date cell's value, or the cell's text read with formato; null when blank.
        /// </summary>
        public static DateTime? ObterData(IRow row, int coluna, string formato)
        {
            var cell = row.GetCell(coluna);
            if (cell == null)
                return null;

            if (cell.CellType == CellType.Numeric && DateUtil.IsCellDateFormatted(cell))
                return (DateTime?)cell.DateCellValue;

            var texto = ObterString(row, coluna);
            return string.IsNullOrEmpty(texto) ? null : DateTime.ParseExact(texto, formato, CultureInfo.InvariantCulture);
        }
    }
}
