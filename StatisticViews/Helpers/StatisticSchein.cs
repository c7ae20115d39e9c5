/*
 * Builds a FixedDocument of fixed-size pages from the view model's FilterData, with one
 * StatisticPrintView per page covering a 40-record slice. Each page is laid out explicitly before
 * it is wrapped in a PageContent and added, so it renders correctly in a viewer or when printed.
 * StatisticPrintViewer calls CreateDocument and shows the result.
 */
using StatisticViews.Views;
using StatisticViews.ViewModels;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace StatisticViews.Helpers
{
    class StatisticSchein
    {
        private const double PaperSizeWidth = 768;
        private const double PaperSizeHeight = 1152;
        private const double SideMargin = 18.24;
        private const double TopMargin = 0;
        public FixedDocument CreateDocument(StatisticViewModel model)
        {
            FixedDocument document = new FixedDocument();
            document.DocumentPaginator.PageSize = new Size(PaperSizeWidth, PaperSizeHeight);
            // The page count is the record count divided by 40, rounded up. For example, 80
            // records give 2 pages and 81 records give 2 + 1 = 3. Null or empty FilterData yields
            // a document with no pages.
            int pageCount = (model.FilterData?.Count ?? 0) / 40;
            if ((model.FilterData?.Count ?? 0) % 40 > 0) pageCount += 1;
            for (int i = 0; i < pageCount; i++)
            {
                PageContent pageContent = new PageContent();
                FixedPage page = CreatePage();
                // The page index and the size of 40 must match the divisor above, so that page i
                // shows records i*40 through i*40+39.
                StatisticPrintView view = new StatisticPrintView(model, i, 40);
                FixedPage.SetLeft(view, SideMargin);
                FixedPage.SetTop(view, TopMargin);
                page.Children.Add(view);
                // A page built in code is not in the visual tree, so it gets no layout pass of its
                // own. Measure, Arrange and UpdateLayout force the layout before the page is
                // added.
                page.Measure(new Size(PaperSizeWidth, PaperSizeHeight));
                page.Arrange(new Rect(new Point(), new Size(PaperSizeWidth, PaperSizeHeight)));
                page.UpdateLayout();
                ((System.Windows.Markup.IAddChild)pageContent).AddChild(page);
                document.Pages.Add(pageContent);
            }
            return document;
        }

        private FixedPage CreatePage()
        {
            FixedPage page = new FixedPage();
            page.Background = Brushes.White;
            page.Width = PaperSizeWidth;
            page.Height = PaperSizeHeight;
            return page;
        }
    }
}
