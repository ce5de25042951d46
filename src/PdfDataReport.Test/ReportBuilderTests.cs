/*
 * Checks the PDF that ReportBuilder makes from order test data and from the descriptors in
 * report_desc_sm.xml. The tests read the page size, the text rows and the heading underline back
 * out of the PDF bytes. Pages turns each page's content stream into rows of '|'-joined texts.
 * AssertLaidOut checks the page-break rules on those rows: repeated headings, groups carried over
 * to the next page and no lone heading or subtotal at a page's foot.
 */
namespace PdfDataReport.Test
{
    using iTextSharp.text.pdf;
    using PdfDataReport.Test.Model;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Xml;
    using Xunit;

    public class ReportBuilderTests
    {
        #region Fields (1) 

        /// <summary>
        /// The headings row as Pages reads it back. Tests look for it to find where the table
        /// starts on each page.
        /// </summary>
        private const string Headings = "Order ID|Order Date|Status|Customer ID|Customer Name|Items|Amount|Shipped Date";
        #endregion Fields 

        #region Methods (13) 

        // Public Methods (8) 

        [Fact]
        public void OrdersGroupedListsEachGroupWithItsSubtotalAndTheGrandTotal()
        {
            var pdf = Build(TestData.GetOrderDataList(), "SMStore302");
            var page = Assert.Single(Pages(pdf));

            // 792 points is the height of a portrait Letter page.
            Assert.Equal(792f, new PdfReader(pdf).GetPageSize(1).Height);
            // Rows not starting with a digit are every row except the order rows: the title,
            // headings, group keys, subtotals and total. Empty cells are never drawn, so they
            // leave no field in a row.
            Assert.Equal(
                new[] { "Product Orders by Status", Headings, "SHIPPED", "Subtotal|10|716.04", "PENDING", "Subtotal|4|185.14", "CANCELLED", "Subtotal|2|68.20", "Total|16|969.38" },
                page.Where(row => !char.IsDigit(row[0])));
            Assert.Contains("20561|10/02/2015|SHIPPED|9010|Morgan Tester|3|250.68|10/03/2015", page);
            // A pending order has no shipped date, so its row has one field fewer than the shipped
            // row above.
            Assert.Contains("20563|10/14/2015|PENDING|9030|Taylor Mock|2|104.70", page);
        }

        [Fact]
        public void EmptyListGivesTitleHeadingsAndZeroTotals()
        {
            var pages = Pages(Build(new List<ProductOrders>(), "SMStore302"));

            // With no items there are no groups, but the total row is still written because at
            // least one column has totals.
            Assert.Equal(new[] { "Product Orders by Status", Headings, "Total|0|0.00" }, Assert.Single(pages));
        }

        [Fact]
        public void GroupCutByPageBreakGoesOnUnderItsHeadingRepeated()
        {
            // The group's heading is repeated above the headings on page 2 because its rows run on
            // there.
            var pages = Pages(Build(TestData.GetOrderDataList(50, 10, 9), "SMStore302"));

            AssertLaidOut(pages, 68, "Total|146|7396.38");
            Assert.Contains("|TEST 4|", pages[0].Last());
            Assert.Equal(new[] { "TEST 4", Headings }, pages[1].Take(2));
            Assert.Contains("Subtotal|50|2407.00", pages[1]);
        }

        [Fact]
        public void GroupEndingAtPageFootIsFollowedByNextGroupOnNextPage()
        {
            var pages = Pages(Build(TestData.GetOrderDataList(50, 7, 9), "SMStore302"));

            AssertLaidOut(pages, 65, "Total|137|6975.78");
            Assert.Equal("Subtotal|41|1986.40", pages[0].Last());
            Assert.Equal(new[] { Headings, "TEST 5" }, pages[1].Take(2));
        }

        [Fact]
        public void GrandTotalAfterFullLastPageGoesOntoOneMorePage()
        {
            // The rows fill the last line of page 1, so the grand total starts page 2, which gets
            // only the headings.
            var pages = Pages(Build(TestData.GetOrderDataList(15), "SMStore302"));

            AssertLaidOut(pages, 23, "Total|46|2476.88");
            Assert.Equal(2, pages.Count);
            Assert.Equal(new[] { Headings, "Total|46|2476.88" }, pages[1]);
        }

        [Fact]
        public void GroupHeadingAndSubtotalNeverStandAloneAtPageFoot()
        {
            // TEST 4's subtotal fills all but the last line of page 1, where TEST 5's one row and its subtotal can't follow its heading.
            var headingCase = Pages(Build(TestData.GetOrderDataList(11, 5, 9), "SMStore302"));

            // TEST 4's last row would fill the last line of page 1, leaving its subtotal for page 2.
            var subtotalCase = Pages(Build(TestData.GetOrderDataList(10, 8, 9), "SMStore302"));

            AssertLaidOut(headingCase, 24, "Total|53|2775.88");
            Assert.Equal(new[] { Headings, "TEST 5" }, headingCase[1].Take(2));
            AssertLaidOut(subtotalCase, 26, "Total|60|3095.98");
            Assert.Equal(new[] { "TEST 4", Headings }, subtotalCase[1].Take(2));
            Assert.Equal("Subtotal|44|2126.60", subtotalCase[1][3]);
        }

        [Fact]
        public void AutoPaperTakesTheFirstPaperThatHoldsTheColumns()
        {
            var wide = new PdfReader(Build(TestData.GetTestAutoSetPageList(50), "SMStore465")).GetPageSize(1);
            // Two narrow columns fit the first auto paper, which is Letter portrait.
            var narrowXml = "<report title='Narrow' paper='auto' margin='30' fontSize='9'><column property='TestColumn_A' heading='A' /><column property='TestColumn_H' heading='H' /></report>";
            var narrow = new PdfReader(new ReportBuilder().GetPdfBytes(TestData.GetTestAutoSetPageList(50), narrowXml)).GetPageSize(1);
            // Raising the font size widens every column until no auto paper holds them. The last
            // paper, Tabloid landscape, is then used and the columns are shrunk to fit it.
            var tooWide = new ReportBuilder().GetPdfBytes(TestData.GetTestAutoSetPageList(50), Descriptor("SMStore465").Replace("fontSize=\"9\"", "fontSize=\"14\""));

            Assert.Equal((1008f, 612f), (wide.Width, wide.Height));
            Assert.Equal((612f, 792f), (narrow.Width, narrow.Height));
            Assert.Equal(1224f, new PdfReader(tooWide).GetPageSize(1).Width);
            // The shrunk table ends one margin short of the right edge of the 1224-point page.
            Assert.Equal(1194f, HeadingLineEnd(tooWide));
        }

        [Fact]
        public void JustifySpansTheColumnsBetweenTheMargins()
        {
            var dataList = TestData.GetTestAutoSetPageList(50);
            // The string replace adds the justify attribute just before the paper attribute, so
            // the descriptor must have a paper attribute.
            var justified = Descriptor("SMStore465").Replace("paper=", "justify=\"true\" paper=");

            // 978 is the right margin of the 1008-point Legal landscape page. Without justify, the
            // table stops short of it.
            Assert.True(HeadingLineEnd(Build(dataList, "SMStore465")) < 978f);
            Assert.Equal(978f, HeadingLineEnd(Build(dataList, "SMStore465", new ReportBuilder { JustifyPageOverride = true })));
            Assert.Equal(978f, HeadingLineEnd(new ReportBuilder().GetPdfBytes(dataList, justified)));
        }

        // Private Methods (5) 

        private static string Descriptor(string id)
        {
            var objXml = new XmlDocument();
            objXml.Load(Path.Combine(AppContext.BaseDirectory, "report_desc_sm.xml"));
            return objXml.SelectSingleNode("reports/report[@id='" + id + "']").OuterXml;
        }

        private static byte[] Build<T>(List<T> dataList, string id, ReportBuilder builder = null)
        {
            // With no builder given, a new ReportBuilder is used, so JustifyPageOverride stays
            // off.
            return (builder ?? new ReportBuilder()).GetPdfBytes(dataList, Descriptor(id));
        }

        // Each page's rows, each row the texts it shows joined by '|'.
        private static List<List<string>> Pages(byte[] pdf)
        {
            var reader = new PdfReader(pdf);
            // WriteRow puts each row in its own BT…ET text block, with one Tj per shown text.
            // Blocks with no text are dropped.
            return Enumerable.Range(1, reader.NumberOfPages)
                .Select(p => Regex.Matches(Encoding.Latin1.GetString(reader.GetPageContent(p)), @"BT\n(.*?)ET\n", RegexOptions.Singleline)
                    .Select(row => string.Join("|", Regex.Matches(row.Groups[1].Value, @"\((.*)\)Tj").Select(t => t.Groups[1].Value)))
                    .Where(row => row.Length > 0).ToList())
                .ToList();
        }

        private static float HeadingLineEnd(byte[] pdf)
        {
            var content = Encoding.Latin1.GetString(new PdfReader(pdf).GetPageContent(1));
            // The first lineto on page 1 is the heading underline. Its x value is the margin plus
            // the sum of the column widths.
            return float.Parse(Regex.Match(content, @"([\d.]+) [\d.]+ l").Groups[1].Value);
        }

        // Every page starts with the headings, under a continued group's heading; no page ends on a heading;
        // every subtotal follows a row; every order shows once; the grand total closes the report.
        private static void AssertLaidOut(List<List<string>> pages, int orders, string total)
        {
            foreach (var page in pages)
            {
                var headings = page.IndexOf(Headings);
                // The headings come first, or second when a continued group's heading sits above
                // them.
                Assert.InRange(headings, 0, 1);
                if (headings == 1 && page != pages[0])
                {
                    // On a later page, the continued group's heading must match the third field
                    // (Status) of the first order row under the headings.
                    Assert.Equal(page[0], page[2].Split('|')[2]);
                }

                // The last row must have several fields, so a page never ends on the title or a
                // lone group heading.
                Assert.Contains("|", page.Last());
                Assert.NotEqual(Headings, page.Last());
                Assert.All(page.Select((row, i) => (row, i)).Where(r => r.row.StartsWith("Subtotal")), r => Assert.True(char.IsDigit(page[r.i - 1][0])));
            }

            // Order rows start with their numeric Order ID. Comparing the plain count with the
            // distinct count shows that no order is lost or printed twice across the pages.
            var orderIds = pages.SelectMany(page => page).Where(row => char.IsDigit(row[0])).Select(row => row.Split('|')[0]).ToList();
            Assert.Equal(orders, orderIds.Count);
            Assert.Equal(orders, orderIds.Distinct().Count());
            Assert.Equal(total, pages.Last().Last());
        }
        #endregion Methods 
    }
}
