/*
 * Exercises the column dialog and the CSV and Excel export on a shared ExportSite, and also calls
 * CsvWriter directly. The export tests follow a fixed sequence. Dialog builds a search from the
 * manager's Initialize page, narrowed to the children of News with Headline ticked, and posts it
 * to the export Initialize. Export then answers an id, and DoExport exchanges that id for the file
 * bytes written to the response. The CSV test reads those bytes with the local regex reader Csv,
 * and the Excel test opens them with ClosedXML. Header, Names and Headlines are written in the
 * ascending name order that Dialog requests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using BulkManager.Core.Helpers;
using BulkManager.Host;
using Bulkmanager.Model;
using ClosedXML.Excel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace BulkManager.Tests
{
    /// <summary>The documents of ContentSite and one whose name and headline hold a comma and quotes.</summary>
    public class ExportSite : ContentSite
    {
        public ExportSite()
        {
            // The document's name and headline both hold a comma and double quotes, so the exports
            // must quote or store them intact; Quoted keeps its id for the row checks.
            Quoted = new Seed(Database).Document(Content.ArticleType, Content.News, "Smith, \"Bob\" & Co", userId: Content.Eve,
                createDate: new DateTime(2026, 1, 3, 9, 30, 0), values: new Dictionary<string, object> { { "headline", "Tools, \"best\" ones" } });
        }

        public int Quoted { get; }
    }

    /// <summary>The column dialog and the export of a document search to CSV and Excel through their controllers.</summary>
    public class ExportTests : IClassFixture<ExportSite>
    {
        /// <summary>
        /// Route prefixes; each call appends the action name.
        /// </summary>
        private const string Columns = "bulkmanager/BulkManagerSelectColumnsDialogApi/";
        private const string Export = "bulkmanager/BulkManagerExportApi/";
        /// <summary>
        /// The first row of both files: Id, then the four columns ticked by default with NodeName
        /// written as Name, then Headline, which Dialog ticks.
        /// </summary>
        private static readonly string[] Header = { "Id", "Name", "Level", "Path", "CreateDate", "Headline" };
        /// <summary>
        /// Index-aligned with Headlines and in ascending name order, which is the order of the
        /// exported rows.
        /// </summary>
        private static readonly string[] Names = { "Rainy week", "Smith, \"Bob\" & Co", "Storm warning", "Sunny weekend" };
        private static readonly string[] Headlines = { "Rain again", "Tools, \"best\" ones", "Storm ahead", "Sun all weekend" };
        private readonly ExportSite site;

        public ExportTests(ExportSite site)
        {
            this.site = site;
        }

        [Fact]
        public void The_column_dialog_lists_the_columns_and_Update_marks_the_chosen_ones()
        {
            // The dialog takes the columns array of the content manager's page as its input.
            var columns = site.Get("bulkmanager/BulkManagerApi/Initialize?id=BulkManagerContentProvider")["columns"];

            var dialog = site.Post(Columns + "Initialize", columns);

            var items = dialog["Columns"]["listItems"];
            // The list items mirror the columns one to one and in order: name holds the alias and
            // value the display name, e.g. headline gives Headline.
            Assert.Equal(columns.Select(c => (string)c["alias"]), items.Select(i => (string)i["name"]));
            Assert.Equal("Headline", (string)items.Single(i => (string)i["name"] == "headline")["value"]);
            Assert.Equal(new[] { "NodeName", "Level", "Path", "CreateDate" }, items.Where(i => (bool)i["selected"]).Select(i => (string)i["name"]));
            foreach (var item in items)
            {
                // Tick exactly NodeName and headline and untick the rest, so the result of Update
                // can be compared with that set.
                item["selected"] = new[] { "NodeName", "headline" }.Contains((string)item["name"]);
            }

            var updated = site.Post(Columns + "Update", dialog);

            Assert.True((bool)updated["updateUI"]);
            Assert.Empty(updated["validationMessages"]);
            // Update copies the ticks back onto originalColumns, keeping the column order.
            Assert.Equal(new[] { "NodeName", "headline" }, updated["originalColumns"].Where(c => (bool)c["selected"]).Select(c => (string)c["alias"]));
        }

        [Fact]
        public void Update_without_a_ticked_column_answers_its_validation_message()
        {
            var dialog = site.Post(Columns + "Initialize", site.Get("bulkmanager/BulkManagerApi/Initialize?id=BulkManagerContentProvider")["columns"]);
            // Every item is unticked, which Update must refuse.
            foreach (var item in dialog["Columns"]["listItems"])
            {
                item["selected"] = false;
            }

            var updated = site.Post(Columns + "Update", dialog);

            // The refusal gives one message and updateUI false, and originalColumns still hold a
            // ticked column, so the previous selection is not overwritten.
            Assert.Equal(new[] { "Select at least one column" }, updated["validationMessages"].Values<string>());
            Assert.False((bool)updated["updateUI"]);
            Assert.Contains(updated["originalColumns"], c => (bool)c["selected"]);
        }

        [Fact]
        public void Export_as_csv_writes_the_search_with_the_column_names_and_quoted_texts()
        {
            var model = Dialog();
            // The default format is excel (see the Excel test), so the CSV test has to choose csv.
            model["ExportFormat"]["selectedItem"] = "csv";

            // Export answers the id as a JSON string; the file itself only comes from DoExport.
            var id = (string)site.Post(Export + "Export", model);
            var file = DoExport(id);

            // Once DoExport has run, the cached model under "memberexport-" plus the id must be
            // gone.
            Assert.Null(CachingHelper.GetFromCache<ExportModel>("memberexport-" + id));
            // TrimStart removes a leading UTF-8 byte order mark, if there is one, before parsing.
            var rows = Csv(Encoding.UTF8.GetString(file).TrimStart('\uFEFF'));
            Assert.Equal(Header, rows[0]);
            Assert.Equal(Names, rows.Skip(1).Select(r => r[1]));
            Assert.Equal(Headlines, rows.Skip(1).Select(r => r[5]));
            // rows[0] is the header, so rows[2] is the second document in name order, the quoted
            // one.
            var quoted = rows[2];
            // Level 3 and the path -1,Home,News,Quoted place the document under News; the date is
            // expected in DateTime's default ToString form.
            Assert.Equal(new[] { site.Quoted.ToString(), "3", string.Format("-1,{0},{1},{2}", site.Content.Home, site.Content.News, site.Quoted), new DateTime(2026, 1, 3, 9, 30, 0).ToString() },
                new[] { quoted[0], quoted[2], quoted[3], quoted[4] });
        }

        [Fact]
        public void Export_as_excel_writes_an_xlsx_with_the_same_cells_and_dates_as_dates()
        {
            var model = Dialog();
            // Excel comes first and is preselected, so this test exports without touching the
            // format.
            Assert.Equal(new[] { "excel", "csv" }, model["ExportFormat"]["items"].Select(i => (string)i["name"]));
            Assert.Equal("excel", (string)model["ExportFormat"]["selectedItem"]);

            var file = DoExport((string)site.Post(Export + "Export", model));

            using (var workbook = new XLWorkbook(new MemoryStream(file)))
            {
                // The sheet is named Results: row 1 holds the header, rows 2 to 5 the four
                // documents in name order, and columns 1 to 6 follow Header.
                var sheet = workbook.Worksheet("Results");
                Assert.Equal(Header, Enumerable.Range(1, 6).Select(c => sheet.Cell(1, c).GetString()));
                Assert.Equal(Names, Enumerable.Range(2, 4).Select(r => sheet.Cell(r, 2).GetString()));
                Assert.Equal(Headlines, Enumerable.Range(2, 4).Select(r => sheet.Cell(r, 6).GetString()));
                // Row 3 is the quoted document; its Id must be stored as a number and its
                // CreateDate as a date cell, not as text.
                Assert.Equal(XLDataType.Number, sheet.Cell(3, 1).DataType);
                Assert.Equal(site.Quoted, sheet.Cell(3, 1).GetValue<int>());
                Assert.Equal(XLDataType.DateTime, sheet.Cell(3, 5).DataType);
                Assert.Equal(new DateTime(2026, 1, 3, 9, 30, 0), sheet.Cell(3, 5).GetDateTime());
            }
        }

        [Fact]
        public void Csv_quotes_each_text_of_the_header_and_the_rows_and_doubles_its_quotes()
        {
            // The writer is used directly, with no HTTP.
            var csv = new CsvWriter();
            csv.Columns.AddRange(new[] { "Name, first", "Say \"hi\"", "Count", "Empty" });
            csv.Add(new object[] { "Smith, \"Bob\"", "two\r\nlines", 3, DBNull.Value });

            // Every string, in the header or in a row, is wrapped in quotes with inner quotes
            // doubled, and a CRLF stays inside its quotes; the int 3 is unquoted, DBNull becomes
            // an empty field, and every line, the last too, ends with Environment.NewLine.
            Assert.Equal("\"Name, first\",\"Say \"\"hi\"\"\",\"Count\",\"Empty\"" + Environment.NewLine + "\"Smith, \"\"Bob\"\"\",\"two\r\nlines\",3," + Environment.NewLine, csv.Parse());
        }

        /// <summary>The export dialog of the content manager's page, its search narrowed to the children of News, ordered by name, Headline ticked.</summary>
        private JToken Dialog()
        {
            // Starting from the manager's own page gives the search its default columns and filter
            // rows.
            var page = site.Get("bulkmanager/BulkManagerApi/Initialize?id=BulkManagerContentProvider");
            page["columns"].Single(c => (string)c["alias"] == "headline")["selected"] = true;
            // The content picker row's value is JSON holding the id of News, so only its children
            // match.
            page["Filter"]["items"].Single(r => (string)r["alias"] == "BulkManagerContentPicker")["value"] = JsonConvert.SerializeObject(new { id = site.Content.News });
            // orderByProperty NodeName with asc produces the order of Names and Headlines.
            var model = new { providerId = page["providerId"], columns = page["columns"], filter = page["Filter"], orderByProperty = "NodeName", orderByDirection = "asc" };
            return site.Post(Export + "Initialize", model);
        }

        /// <summary>GET DoExport with the JSON-quoted id; returns what the action wrote to the Response.</summary>
        private static byte[] DoExport(string id)
        {
            // Program.Send copies the response body into output; because the status is NoContent,
            // the file arrives only through output.
            using (var output = new MemoryStream())
            using (var response = Program.Send("GET", Export + "DoExport?id=" + Uri.EscapeDataString(JsonConvert.SerializeObject(id)), (HttpContent)null, output).Result)
            {
                Assert.Equal(HttpStatusCode.NoContent, response.StatusCode);
                return output.ToArray();
            }
        }

        /// <summary>The lines of a CSV text, each field quoted ("" for a quote) or plain.</summary>
        private static List<string[]> Csv(string text)
        {
            var rows = new List<string[]>();
            var row = new List<string>();
            // Each match is one field plus its terminator. Group 1 is either a quoted field with
            // "" escapes, which may span lines, or an unquoted run without a comma, quote or line
            // break. Group 2 is a comma or an optional CR followed by LF. A last line without a
            // line break yields no row.
            foreach (Match field in Regex.Matches(text, "(\"(?:[^\"]|\"\")*\"|[^,\"\\r\\n]*)(,|\\r?\\n)"))
            {
                var value = field.Groups[1].Value;
                // Outer quotes are stripped and "" becomes one quote, e.g. "Say ""hi""" becomes
                // Say "hi".
                row.Add(value.StartsWith("\"") ? value.Substring(1, value.Length - 2).Replace("\"\"", "\"") : value);
                // A line break instead of a comma closes the current row.
                if (field.Groups[2].Value != ",")
                {
                    rows.Add(row.ToArray());
                    row = new List<string>();
                }
            }

            return rows;
        }
    }
}
