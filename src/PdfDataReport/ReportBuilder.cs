namespace PdfDataReport
{
    using iTextSharp.text;
    using iTextSharp.text.pdf;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Xml;

    /// <summary>
    /// Builds a PDF report from a list of objects and an XML report descriptor.
    /// </summary>
    public class ReportBuilder
    {
        #region Fields (12) 

        private const float Padding = 5f;

        private static readonly BaseFont Regular = BaseFont.CreateFont(BaseFont.HELVETICA, BaseFont.WINANSI, false);

        private static readonly BaseFont Bold = BaseFont.CreateFont(BaseFont.HELVETICA_BOLD, BaseFont.WINANSI, false);

        // The papers tried in turn for paper="auto": Letter portrait, then Letter, Legal and Tabloid landscape.
        private static readonly Rectangle[] AutoPapers =
        {
            PageSize.Letter, Landscape(PageSize.Letter), Landscape(PageSize.Legal), Landscape(PageSize.Tabloid),
        };

        /// <summary>
        /// State of the build in progress; every call to GetPdfBytes resets it, so an instance
        /// builds one report at a time.
        /// </summary>
        private Document document;

        private PdfContentByte content;

        private List<Column> columns;

        private float[] widths;

        private float fontSize;

        private float rowHeight;

        private float margin;

        /// <summary>
        /// Top of the next row, falling by rowHeight with each row written.
        /// </summary>
        private float y;
        #endregion Fields 

        #region Properties (1) 

        /// <summary>
        /// Gets or sets a value indicating whether the columns are widened to span the page
        /// between its margins, whether or not the descriptor asks for it.
        /// </summary>
        public bool JustifyPageOverride { get; set; }
        #endregion Properties 

        #region Methods (7) 

        // Public Methods (1) 

        /// <summary>
        /// Builds the report that <paramref name="reportXml"/> describes over the items of <paramref name="dataList"/>.
        /// </summary>
        /// <typeparam name="T">The type of the items, whose properties the descriptor's columns name.</typeparam>
        /// <param name="dataList">The items, one row each.</param>
        /// <param name="reportXml">The descriptor: a report element holding its column elements.</param>
        /// <returns>The PDF file's bytes.</returns>
        public byte[] GetPdfBytes<T>(List<T> dataList, string reportXml)
        {
            var xml = new XmlDocument();
            xml.LoadXml(reportXml);
            var report = xml.DocumentElement;
            this.fontSize = float.Parse(report.GetAttribute("fontSize"), CultureInfo.InvariantCulture);
            this.margin = float.Parse(report.GetAttribute("margin"), CultureInfo.InvariantCulture);
            // A row is the font size plus Padding above and below: at fontSize 9, 19 points.
            this.rowHeight = this.fontSize + (2 * Padding);
            this.columns = report.SelectNodes("column").Cast<XmlElement>().Select(e => new Column(e, typeof(T))).ToList();

            var groupProperty = typeof(T).GetProperty(report.GetAttribute("groupBy"));
            // Without a groupBy property every item falls in one group with a null key, which gets
            // no heading or subtotal. A null property value formats as an empty string, not null,
            // so those items still form a headed group.
            var groups = dataList.GroupBy(item => groupProperty == null ? null : Format(groupProperty.GetValue(item, null), string.Empty)).ToList();
            var grandTotals = this.Totals(dataList);
            // Each column is as wide as its widest text plus Padding on each side: cells measured
            // in Regular, the heading and grand total in Bold. Heading and total are always
            // measured, so an empty list still yields widths.
            this.widths = this.columns.Select((c, i) => dataList.Select(item => Regular.GetWidthPoint(c.Text(item), this.fontSize))
                .Concat(new[] { Bold.GetWidthPoint(c.Heading, this.fontSize), Bold.GetWidthPoint(grandTotals[i], this.fontSize) })
                .Max() + (2 * Padding)).ToArray();

            var tableWidth = this.widths.Sum();
            var paper = report.GetAttribute("paper");
            // auto takes the first paper whose width inside the margins holds the table, else the
            // widest. Any other value names a static PageSize field.
            var pageSize = paper == "auto"
                ? AutoPapers.FirstOrDefault(p => p.Width - (2 * this.margin) >= tableWidth) ?? AutoPapers.Last()
                : (Rectangle)typeof(PageSize).GetField(paper).GetValue(null);
            var available = pageSize.Width - (2 * this.margin);
            // Widths scale by one factor so they sum to exactly the space between the margins.
            // This shrinks a table too wide for the paper, or widens one when justify is asked.
            // Example: widths summing 480 on Letter portrait with margin 30 (552 available) each
            // grow by 1.15.
            if (tableWidth > available || this.JustifyPageOverride || report.GetAttribute("justify") == "true")
            {
                this.widths = this.widths.Select(w => w * available / tableWidth).ToArray();
            }

            using (var stream = new MemoryStream())
            {
                this.document = new Document(pageSize, this.margin, this.margin, this.margin, this.margin);
                var writer = PdfWriter.GetInstance(this.document, stream);
                this.document.Open();
                this.content = writer.DirectContent;
                this.y = this.document.Top;
                this.WriteRow(Bold, report.GetAttribute("title"));
                // Leaves one blank row between the title and the headings.
                this.y -= this.rowHeight;
                this.WriteHeadings();

                foreach (var group in groups)
                {
                    var rows = group.ToList();
                    if (group.Key != null)
                    {
                        // A group heading never stands at a page's foot without a row (and, for one row, its subtotal) under it.
                        this.KeepTogether(rows.Count == 1 ? 3 : 2, null);
                        this.WriteRow(Bold, group.Key);
                    }

                    // Each row passes its group's key, so a break inside a group repeats the group
                    // heading on the new page. A break before the first row is handled by the
                    // heading's own check.
                    for (var i = 0; i < rows.Count; i++)
                    {
                        // The subtotal follows the group's last row on the same page.
                        this.KeepTogether(group.Key != null && i == rows.Count - 1 ? 2 : 1, group.Key);
                        this.WriteRow(Regular, null, this.columns.Select(c => c.Text(rows[i])).ToList());
                    }

                    if (group.Key != null)
                    {
                        // The last row's check kept room for this subtotal on the same page.
                        this.WriteRow(Bold, "Subtotal", this.Totals(rows));
                    }
                }

                // The grand total is written only when some column totals. It keeps only itself
                // together, so a full last page pushes it alone onto a new one.
                if (this.columns.Any(c => c.Total))
                {
                    this.KeepTogether(1, null);
                    this.WriteRow(Bold, "Total", grandTotals);
                }

                this.document.Close();
                return stream.ToArray();
            }
        }

        // Private Methods (6) 

        private static Rectangle Landscape(Rectangle paper)
        {
            return new Rectangle(paper.Height, paper.Width);
        }

        private static string Format(object value, string format)
        {
            var formattable = value as IFormattable;
            // The format applies only to a formattable value when one is given. Anything else,
            // null included, goes through Convert.ToString, which gives an empty string for null.
            return formattable != null && format.Length > 0
                ? formattable.ToString(format, CultureInfo.InvariantCulture)
                : Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        private List<string> Totals<T>(IEnumerable<T> rows)
        {
            // Totals sum as decimal, with null counting as zero, then take the column's format; an
            // empty list sums to 0. Columns without totals get an empty string, which WriteRow
            // skips.
            return this.columns.Select(c => c.Total
                ? Format(rows.Sum(r => Convert.ToDecimal(c.Property.GetValue(r, null), CultureInfo.InvariantCulture)), c.Format)
                : string.Empty).ToList();
        }

        // Starts a new page, under the heading of the group it goes on with if any, unless the next rows fit on this one.
        private void KeepTogether(int rows, string continuedGroup)
        {
            // A run of rows fits if its bottom stays at or above the bottom margin; landing
            // exactly on it still fits.
            if (this.y - (rows * this.rowHeight) >= this.margin)
            {
                return;
            }

            this.document.NewPage();
            this.y = this.document.Top;
            if (continuedGroup != null)
            {
                // The continued group's heading goes above the column headings, so the new page
                // reads group, headings, rows.
                this.WriteRow(Bold, continuedGroup);
            }

            this.WriteHeadings();
        }

        private void WriteHeadings()
        {
            this.WriteRow(Bold, null, this.columns.Select(c => c.Heading).ToList());
            // The rule runs along the bottom of the heading row, from the margin across the sum of
            // the widths.
            this.content.MoveTo(this.margin, this.y);
            this.content.LineTo(this.margin + this.widths.Sum(), this.y);
            this.content.Stroke();
        }

        // Writes a row of the table: a label at its left, the cells in their columns, numbers right-aligned.
        private void WriteRow(BaseFont font, string label, IList<string> cells = null)
        {
            // The baseline sits Padding plus 0.8 of the font size below the row's top: at fontSize
            // 9, 12.2 points down in a 19-point row.
            var baseline = this.y - Padding - (this.fontSize * 0.8f);
            this.content.BeginText();
            this.content.SetFontAndSize(font, this.fontSize);
            if (label != null)
            {
                this.content.ShowTextAligned(Element.ALIGN_LEFT, label, this.margin + Padding, baseline, 0);
            }

            var x = this.margin;
            for (var i = 0; cells != null && i < cells.Count; x += this.widths[i++])
            {
                // Empty cells draw nothing, leaving room for a label such as Subtotal in columns
                // that hold no total.
                if (cells[i].Length > 0)
                {
                    var numeric = this.columns[i].Numeric;
                    // Numbers end Padding left of their column's right edge; other text starts
                    // Padding right of its left edge.
                    var at = numeric ? x + this.widths[i] - Padding : x + Padding;
                    this.content.ShowTextAligned(numeric ? Element.ALIGN_RIGHT : Element.ALIGN_LEFT, cells[i], at, baseline, 0);
                }
            }

            this.content.EndText();
            this.y -= this.rowHeight;
        }
        #endregion Methods 

        #region Nested Classes (1) 

        // A column of the descriptor: the property it shows, its heading, its format and whether it gets totals.
        private class Column
        {
            public Column(XmlElement element, Type type)
            {
                this.Property = type.GetProperty(element.GetAttribute("property"));
                this.Heading = element.GetAttribute("heading");
                this.Format = element.GetAttribute("format");
                this.Total = element.GetAttribute("total") == "true";
                // Nullable numbers count as numeric. A property name the type lacks leaves
                // Property null, and this line throws.
                var code = Type.GetTypeCode(Nullable.GetUnderlyingType(this.Property.PropertyType) ?? this.Property.PropertyType);
                // SByte through Decimal span the integer and floating types in TypeCode order;
                // Char, Boolean and DateTime fall outside.
                this.Numeric = code >= TypeCode.SByte && code <= TypeCode.Decimal;
            }

            public PropertyInfo Property { get; }

            public string Heading { get; }

            public string Format { get; }

            public bool Total { get; }

            public bool Numeric { get; }

            public string Text(object item)
            {
                return ReportBuilder.Format(this.Property.GetValue(item, null), this.Format);
            }
        }
        #endregion Nested Classes 
    }
}
