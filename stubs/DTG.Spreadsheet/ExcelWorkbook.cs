// Stand-in for DTG.Spreadsheet (commercial Excel library, not served): a workbook of worksheets and cells
// with a string format per cell (zero-based rows and columns), written as .xlsx by handing on to ClosedXML.
// SetLicenseCode checks nothing of its own.
using System;
using System.Collections.Generic;
using System.IO;
using ClosedXML.Excel;

namespace DTG.Spreadsheet
{
    public class ExcelWorkbook
    {
        public ExcelWorkbook()
        {
            Worksheets = new ExcelWorksheetCollection();
        }

        public ExcelWorksheetCollection Worksheets { get; }

        public static void SetLicenseCode(string licenseCode)
        {
        }

        public MemoryStream WriteXLSX()
        {
            using (var workbook = new XLWorkbook())
            {
                foreach (var worksheet in Worksheets)
                {
                    var sheet = workbook.Worksheets.Add(worksheet.Name);
                    foreach (var cell in worksheet.Cells.All)
                    {
                        var target = sheet.Cell(cell.Row + 1, cell.Column + 1);
                        if (cell.Value is string)
                        {
                            // a text stays text (ClosedXML's Value would read "007", "TRUE" or a date out of it)
                            target.SetValue((string)cell.Value);
                        }
                        else
                        {
                            target.Value = cell.Value is DBNull ? null : cell.Value;
                        }
                        if (!string.IsNullOrEmpty(cell.Style.StringFormat))
                        {
                            // .NET's AM/PM designator is Excel's AM/PM
                            target.Style.NumberFormat.Format = cell.Style.StringFormat.Replace("tt", "AM/PM");
                        }
                    }
                }

                var stream = new MemoryStream();
                workbook.SaveAs(stream);
                return stream;
            }
        }
    }

    public class ExcelWorksheetCollection : List<ExcelWorksheet>
    {
        public ExcelWorksheet Add(string name)
        {
            var worksheet = new ExcelWorksheet(name);
            Add(worksheet);
            return worksheet;
        }
    }

    public class ExcelWorksheet
    {
        public ExcelWorksheet(string name)
        {
            Name = name;
            Cells = new ExcelCellCollection();
        }

        public string Name { get; }

        public ExcelCellCollection Cells { get; }
    }

    public class ExcelCellCollection
    {
        private readonly Dictionary<Tuple<int, int>, ExcelCell> cells = new Dictionary<Tuple<int, int>, ExcelCell>();

        public ExcelCell this[int row, int column]
        {
            get
            {
                var key = Tuple.Create(row, column);
                ExcelCell cell;
                if (!cells.TryGetValue(key, out cell))
                {
                    cell = new ExcelCell(row, column);
                    cells[key] = cell;
                }
                return cell;
            }
        }

        public IEnumerable<ExcelCell> All => cells.Values;
    }

    public class ExcelCell
    {
        public ExcelCell(int row, int column)
        {
            Row = row;
            Column = column;
            Style = new ExcelCellStyle();
        }

        public int Row { get; }
        public int Column { get; }
        public object Value { get; set; }
        public ExcelCellStyle Style { get; }
    }

    public class ExcelCellStyle
    {
        public string StringFormat { get; set; }
    }
}
