namespace BulkManager.Core.Helpers
{
    using System;
    using System.Data;
    using System.IO;
    using System.Text;
    using System.Threading;
    using System.Web;

    using BulkManager.Core.BaseTypes;
    using BulkManager.Core.Extensions;
    using BulkManager.Extensions.Providers.BulkManager;

    using DTG.Spreadsheet;

    /// <summary>
    /// Writes a result table to the response as a CSV or Excel (xlsx) download.
    /// </summary>
    public class ExportHelper : SingleTon<ExportHelper>
    {
        /// <summary>
        /// The license code.
        /// </summary>
        private string licenseCode = "YOUR-SPREADSHEET-LICENSE-CODE";

        #region Public Methods and Operators

        /// <summary>
        /// The export.
        /// </summary>
        /// <param name="dt">
        /// The dt.
        /// </param>
        /// <param name="exportType">
        /// The export type.
        /// </param>
        public void Export(DataTable dt, string exportType, System.Collections.Generic.IEnumerable<ColumnInfo> columns)
        {
            // Any export type other than EXCEL, compared without regard to case, produces CSV.
            // exportType must not be null.
            if (exportType.Equals("EXCEL", StringComparison.OrdinalIgnoreCase))
            {
                ExportToExcel(dt, columns);
            }
            else
            {
                ExportToCsv(dt, columns);
            }
        }

        #endregion Public Methods and Operators

        #region Methods

        /// <summary>
        /// The export to csv.
        /// </summary>
        /// <param name="dt">
        /// The dt.
        /// </param>
        private void ExportToCsv(DataTable dt, System.Collections.Generic.IEnumerable<ColumnInfo> columns)
        {
            var csv = new CsvWriter();

            // Header text comes from columns.GetNameByAlias for each DataTable column, in table
            // order. The row loop uses the same order, so values stay under their headers.
            foreach (DataColumn col in dt.Columns)
            {
                csv.Columns.Add(columns.GetNameByAlias(col.ColumnName));
            }

            foreach (DataRow row in dt.Rows)
            {
                var items = new System.Collections.Generic.List<object>();
                foreach (DataColumn col in dt.Columns)
                {
                    items.Add(row[col.ColumnName]);
                }
                csv.Add(items.ToArray());
            }

            // The CSV is always sent as BulkManagerData.csv, encoded as UTF-8.
            ExportToCsv(csv.Parse(), "text/csv", "BulkManagerData.csv");
        }

        /// <summary>
        /// The export to excel.
        /// </summary>
        /// <param name="dt">
        /// The dt.
        /// </param>
        private void ExportToExcel(DataTable dt, System.Collections.Generic.IEnumerable<ColumnInfo> columns)
        {
            // Row 0 holds the headers. Each data row increments row before writing, so the first
            // data row is row 1, and the column index restarts at 0.
            var row = 0;
            var col = 0;

            // register the spreadsheet license
            ExcelWorkbook.SetLicenseCode(licenseCode);

            var wb = new ExcelWorkbook();

            // create a new worksheet and name it "Results"
            var ws = wb.Worksheets.Add("Results");

            foreach (DataColumn column in dt.Columns)
            {
                ws.Cells[row, col].Value = columns.GetNameByAlias(column.ColumnName);
                col++;
            }

            foreach (DataRow item in dt.Rows)
            {
                row++;
                col = 0;

                foreach (DataColumn column in dt.Columns)
                {
                    var val = item[column.ColumnName];

                    var exelCell = ws.Cells[row, col];

                    // Strings may be stored as numbers, and dates get a display format taken from
                    // the current culture. All other values are written as they come.
                    if (val is string)
                    {
                        SetValForString(val, exelCell);
                    }
                    else if (val is DateTime)
                    {
                        SetValForDate(val, exelCell);
                    }
                    else
                    {
                        exelCell.Value = val;
                    }
                    col++;
                }
            }

            // GET Workbook data as a Byte Array
            byte[] bytes = wb.WriteXLSX().ToArray();

            WriteResponseBytes(bytes, "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet", "xlsx");
        }

        /// <summary>
        /// The set val for date.
        /// </summary>
        /// <param name="val">
        /// The val.
        /// </param>
        /// <param name="exelCell">
        /// The exel cell.
        /// </param>
        private void SetValForDate(object val, ExcelCell exelCell)
        {
            exelCell.Value = val;
            exelCell.Style.StringFormat = GetCurrentDateFormat();
        }

        /// <summary>
        /// The get date format.
        /// </summary>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        private string GetCurrentDateFormat()
        {
            // Under en-US this gives "M/d/yyyy h:mm tt". The format follows the culture of the
            // thread serving the request, so the same data can be laid out differently for
            // different users.
            return string.Format(
                "{0} {1}",
                Thread.CurrentThread.CurrentCulture.DateTimeFormat.ShortDatePattern,
                Thread.CurrentThread.CurrentCulture.DateTimeFormat.ShortTimePattern);
        }

        /// <summary>
        /// The set val for string.
        /// </summary>
        /// <param name="val">
        /// The val.
        /// </param>
        /// <param name="exelCell">
        /// The exel cell.
        /// </param>
        private void SetValForString(object val, ExcelCell exelCell)
        {
            char zeroChar = '0';

            var checkedForIntStr = string.Format("{0}", val);
            int checkedForInt = 0;
            // Numeric text is stored as an int whose format has as many zeros as the text has
            // characters, so leading zeros still show: "007" becomes 7 with format "000" and
            // displays as 007. Text outside the int range, such as "12345678901", or text with a
            // decimal point, stays a string.
            if (int.TryParse(checkedForIntStr, out checkedForInt))
            {
                exelCell.Value = checkedForInt;
                exelCell.Style.StringFormat = string.Empty.PadLeft(checkedForIntStr.Length, zeroChar);
            }
            else
            {
                exelCell.Value = val;
            }
        }

        /// <summary>
        /// The export to csv.
        /// </summary>
        /// <param name="data">
        /// The data.
        /// </param>
        /// <param name="contentType">
        /// The content type.
        /// </param>
        /// <param name="filename">
        /// The filename.
        /// </param>
        private void ExportToCsv(string data, string contentType, string filename)
        {
            ExportToCsv(data, contentType, filename, "utf-8");
        }

        /// <summary>
        /// The export to csv.
        /// </summary>
        /// <param name="data">
        /// The data.
        /// </param>
        /// <param name="contentType">
        /// The content type.
        /// </param>
        /// <param name="filename">
        /// The filename.
        /// </param>
        /// <param name="charset">
        /// The charset.
        /// </param>
        private void ExportToCsv(string data, string contentType, string filename, string charset)
        {
            // Clearing first drops any output already buffered for the page, so only the file
            // reaches the client.
            HttpContext.Current.Response.Clear();
            HttpContext.Current.Response.ContentType = contentType;
            HttpContext.Current.Response.ContentEncoding = Encoding.UTF8;
            HttpContext.Current.Response.Charset = charset;
            // The attachment disposition makes the browser save the body under the given file name
            // instead of showing it.
            HttpContext.Current.Response.AddHeader("Content-Disposition", string.Format("attachment; filename={0}", filename));

            // The body is encoded as UTF-8 to match the ContentEncoding and charset set above.
            using (var sw = new StreamWriter(HttpContext.Current.Response.OutputStream, Encoding.UTF8))
            {
                sw.Write(data);
            }

            HttpContext.Current.Response.Flush();
            // CompleteRequest skips the remaining pipeline events without the thread abort that
            // Response.End raises.
            HttpContext.Current.ApplicationInstance.CompleteRequest();
        }

        /// <summary>
        /// The write response bytes.
        /// </summary>
        /// <param name="content">
        /// The content.
        /// </param>
        /// <param name="contentType">
        /// The content type.
        /// </param>
        /// <param name="fileExtension">
        /// The file extension.
        /// </param>
        protected void WriteResponseBytes(byte[] content, string contentType, string fileExtension)
        {
            WriteResponseBytes(content, contentType, fileExtension, "utf-8");
        }

        /// <summary>
        /// The write response bytes.
        /// </summary>
        /// <param name="content">
        /// The content.
        /// </param>
        /// <param name="contentType">
        /// The content type.
        /// </param>
        /// <param name="fileExtension">
        /// The file extension.
        /// </param>
        /// <param name="charset">
        /// The charset.
        /// </param>
        protected void WriteResponseBytes(byte[] content, string contentType, string fileExtension, string charset)
        {
            HttpContext.Current.Response.Clear();
            HttpContext.Current.Response.ContentType = contentType;
            HttpContext.Current.Response.Charset = charset;
            // The download name is always BulkManagerData plus the given extension.
            HttpContext.Current.Response.AddHeader("Content-Disposition", string.Format("attachment; filename=BulkManagerData.{0}", fileExtension));
            HttpContext.Current.Response.BinaryWrite(content);
            HttpContext.Current.Response.Flush();
            HttpContext.Current.ApplicationInstance.CompleteRequest();
        }

        #endregion Methods
    }
}
