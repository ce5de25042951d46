/*
 * Loads an XML file of report descriptors next to the executable when the window is built. Each
 * button picks one report element by id, builds sample rows from TestData and passes both to
 * StartProcess. StartProcess makes the PDF with a ReportBuilder, writes it to a PdfFiles folder
 * and starts the written file.
 */
namespace WpfApplication1
{
    using Microsoft.Win32;
    using System.Collections.Generic;
    using System.IO;
    using System.Reflection;
    using System.Windows;
    using System.Xml;

    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        #region Fields (3) 

        /// <summary>
        /// GetDirectoryName already returns a rooted path, so Path.Combine returns it as is. The
        /// result is the running assembly's folder.
        /// </summary>
        private string assemblyPath = Path.Combine(
            Path.GetPathRoot(Assembly.GetExecutingAssembly().Location),
            Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location));

        private string xmlDescriptor = string.Empty;
        
        /// <summary>
        /// Loaded once in the constructor; every button handler queries this same document.
        /// </summary>
        private XmlDocument objXml = new XmlDocument();
        #endregion Fields 

        public MainWindow()
        {
            InitializeComponent();

            // If the descriptor file is missing or is not valid XML, this throws and the window is
            // not built.
            xmlDescriptor = File.ReadAllText(Path.Combine(assemblyPath, "report_desc_sm.xml"));
            objXml.LoadXml(xmlDescriptor);
        }
        #region Methods (7) 

        // Private Methods (7) 

        private void btnOrdersGrouped_Click(object sender, RoutedEventArgs e)
        {
            // If no report has this id, elem is null, and StartProcess fails when it reads
            // elem.OuterXml.
            var elem = objXml.SelectSingleNode("reports/report[@id='SMStore302']");
            var dataList = PdfDataReport.Test.TestData.GetOrderDataList();

            this.StartProcess(dataList, elem, "OrdersGrouped.pdf");
        }

        private void btnOrdersNormalBreak_Click(object sender, RoutedEventArgs e)
        {
            var elem = objXml.SelectSingleNode("reports/report[@id='SMStore302']");
            // 8 fixed + 50 generated + a group of 10 after row 9 gives 68 rows.
            var dataList = PdfDataReport.Test.TestData.GetOrderDataList(50, 10, 9);

            this.StartProcess(dataList, elem, "OrdersGroupPageBreak.pdf");
        }

        private void btnOrdersEndGroupBreak_Click(object sender, RoutedEventArgs e)
        {
            var elem = objXml.SelectSingleNode("reports/report[@id='SMStore302']");
            // Same as the previous button but with a group of 7, giving 65 rows.
            var dataList = PdfDataReport.Test.TestData.GetOrderDataList(50, 7, 9);

            this.StartProcess(dataList, elem, "OrdersEndGroupPageBreak.pdf");
        }

        private void btnOrdersEndReportBreak_Click(object sender, RoutedEventArgs e)
        {
            var elem = objXml.SelectSingleNode("reports/report[@id='SMStore302']");
            // 20 generated rows with a group of 7 give 35 rows in total.
            var dataList = PdfDataReport.Test.TestData.GetOrderDataList(20, 7, 9);

            this.StartProcess(dataList, elem, "OrdersEndReportPageBreak.pdf");
        }

        private void btnAutoSelectPaper_Click(object sender, RoutedEventArgs e)
        {
            var elem = objXml.SelectSingleNode("reports/report[@id='SMStore465']");
            // 49 wide rows, since GetTestAutoSetPageList returns rowCount - 1 rows.
            var dataList = PdfDataReport.Test.TestData.GetTestAutoSetPageList(50);

            this.StartProcess(dataList, elem, "AutoSetPaper.pdf");
        }

        private void btnJustifyPageWide_Click(object sender, RoutedEventArgs e)
        {
            var elem = objXml.SelectSingleNode("reports/report[@id='SMStore465']");
            var dataList = PdfDataReport.Test.TestData.GetTestAutoSetPageList(50);
            var builder = new PdfDataReport.ReportBuilder();
            // Same report and data as the auto paper button; only this flag differs.
            builder.JustifyPageOverride = true;

            this.StartProcess(dataList, elem, "JustifyColumnsToPage.pdf", builder);
        }

        /// <summary>
        /// Uses a new default ReportBuilder when the caller passes none. The report is built from
        /// the descriptor element's outer XML.
        /// </summary>
        private void StartProcess<T>(List<T> dataList, XmlNode elem, string pdfFileName, PdfDataReport.ReportBuilder builder = null)
        {
            if (builder == null)
                builder = new PdfDataReport.ReportBuilder();
            
            var finalPdfBytes = builder.GetPdfBytes(dataList, elem.OuterXml);

            // The PdfFiles folder is created on first use. WriteAllBytes replaces any earlier file
            // with the same name.
            var newPath = this.assemblyPath + "\\PdfFiles";

            if (!Directory.Exists(newPath))
            {
                Directory.CreateDirectory(newPath);
            }

            var filepath = Path.Combine(newPath, pdfFileName);
            File.WriteAllBytes(filepath, finalPdfBytes);
            // The written file's path is handed to Process.Start.
            var process = new System.Diagnostics.Process();
            process.StartInfo = new System.Diagnostics.ProcessStartInfo(filepath);
            process.Start();
        }
        #endregion Methods 
    }
}
