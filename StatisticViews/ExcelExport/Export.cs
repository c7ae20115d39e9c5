using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using ClosedXML.Excel;

namespace ExcelExport
{
    /// <summary>
    /// Writes a list to an Excel workbook.
    /// </summary>
    public class Export
    {
        /// <summary>
        /// The assignment maps property names of T to column headings; columns follow its order.
        /// The workbook is saved as a new file in the temp folder, opened on Windows with the
        /// program registered for .xlsx, and its path is returned. A null list gives only the
        /// headings.
        /// </summary>
        public string ExportGenericListToExcel<T>(List<T> list, ExportStyle style, Dictionary<string, string> assignment)
        {
            using XLWorkbook workbook = new XLWorkbook();
            IXLWorksheet sheet = workbook.Worksheets.Add("Export");
            int column = 1;
            foreach (KeyValuePair<string, string> pair in assignment)
            {
                PropertyInfo property = typeof(T).GetProperty(pair.Key);
                sheet.Cell(1, column).Value = pair.Value;
                int row = 2;
                foreach (T item in list ?? new List<T>())
                {
                    sheet.Cell(row, column).Value = XLCellValue.FromObject(property.GetValue(item));
                    row++;
                }
                column++;
            }

            string path = Path.Combine(Path.GetTempPath(), $"Export_{DateTime.Now:yyyyMMdd_HHmmss_fff}.xlsx");
            workbook.SaveAs(path);
            if (OperatingSystem.IsWindows())
                Process.Start(new ProcessStartInfo(path) { UseShellExecute = true });
            return path;
        }
    }
}
