/*
 * Holds one row of eleven string columns, A through K, which TestData fills with text, blanks and
 * nulls for the window's auto paper and justify-to-page reports.
 */
namespace PdfDataReport.Test.Model
{
    public class TestAutoSetPage
    {
        public string TestColumn_A { get; set; }
        public string TestColumn_B { get; set; }
        public string TestColumn_C { get; set; }
        public string TestColumn_D { get; set; }
        public string TestColumn_E { get; set; }
        public string TestColumn_F { get; set; }
        public string TestColumn_G { get; set; }
        public string TestColumn_H { get; set; }
        public string TestColumn_I { get; set; }
        public string TestColumn_J { get; set; }
        public string TestColumn_K { get; set; }
    }
}
