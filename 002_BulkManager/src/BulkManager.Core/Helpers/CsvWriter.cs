namespace BulkManager.Core.Helpers
{
    using System.Collections.Generic;
    using System.Text;

    /// <summary>
    /// The csv writer.
    /// </summary>
    public class CsvWriter
    {
        #region Fields

        /// <summary>
        /// The _text.
        /// </summary>
        private StringBuilder _text;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CsvWriter"/> class.
        /// </summary>
        public CsvWriter()
            : this(",", "\"")
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CsvWriter"/> class.
        /// </summary>
        /// <param name="delimitor">
        /// The delimitor.
        /// </param>
        /// <param name="stringIndicator">
        /// The string indicator.
        /// </param>
        public CsvWriter(string delimitor, string stringIndicator)
        {
            // The defaults produce comma-separated values with double quotes around text.
            Delimitor = delimitor;
            StringIndicator = stringIndicator;
            Columns = new List<string>();
            _text = new StringBuilder();
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the columns.
        /// </summary>
        public List<string> Columns { get; private set; }

        /// <summary>
        /// Gets the delimitor.
        /// </summary>
        public string Delimitor { get; private set; }

        /// <summary>
        /// Gets the string indicator.
        /// </summary>
        public string StringIndicator { get; private set; }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// The add.
        /// </summary>
        /// <param name="values">
        /// The values.
        /// </param>
        public void Add(object[] values)
        {
            BuildRow(values, StringIndicator, _text);
        }

        /// <summary>
        /// The build row.
        /// </summary>
        /// <param name="values">
        /// The values.
        /// </param>
        /// <param name="stringIndicator">
        /// The string indicator.
        /// </param>
        /// <param name="sb">
        /// The sb.
        /// </param>
        private void BuildRow(object[] values, string stringIndicator, StringBuilder sb)
        {
            var separator = string.Empty;

            foreach (var value in values)
            {
                // Only strings are wrapped in the string indicator. Numbers, dates and other
                // values are written with their own formatting, and null or DBNull become an empty
                // field.
                if (value != null && value.GetType() == typeof(string))
                {
                    // Embedded indicators are doubled: He said "hi" becomes "He said ""hi""".
                    sb.AppendFormat("{0}{1}{2}{1}", separator, stringIndicator, value.ToString().Replace(stringIndicator, stringIndicator + stringIndicator));
                }
                else
                {
                    sb.AppendFormat("{0}{1}", separator, value);
                }
                // The delimiter goes before every value except the first, so a row never ends with
                // a delimiter.
                separator = Delimitor;
            }
            sb.Append(System.Environment.NewLine);
        }

        /// <summary>
        /// The parse.
        /// </summary>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public string Parse()
        {
            // The header row is built on each call and placed ahead of the rows added so far.
            // Column names are strings, so every header cell is quoted. The accumulated rows are
            // kept, so calling Parse again returns them again.
            var sb = new StringBuilder();

            var columns = Columns.ToArray();

            BuildRow(columns, StringIndicator, sb);

            sb.Append(_text);

            return sb.ToString();
        }

        #endregion
    }
}
