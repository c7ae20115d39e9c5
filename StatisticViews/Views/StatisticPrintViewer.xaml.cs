/*
 * A print preview window. On load it builds the document from the given view model through
 * StatisticSchein and shows it in documentViewer. The print command opens a PrintDialog preset to
 * all pages, then prints either the whole document or the chosen page range. The parameterless
 * constructor leaves the model null.
 */
using StatisticViews.Helpers;
using StatisticViews.ViewModels;
using ClearingViews.Classes;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;

namespace StatisticViews.Views
{
    /// <summary>
    /// Interaction logic for StatisticPrintViewer.xaml
    /// </summary>
    public partial class StatisticPrintViewer : Window
    {
        private readonly StatisticViewModel model;

        public StatisticPrintViewer()
        {
            InitializeComponent();
        }

        public StatisticPrintViewer(StatisticViewModel model)
        {
            InitializeComponent();
            this.model = model;
        }

        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            StatisticSchein schein = new StatisticSchein();
            // DocumentPaginator.Source returns the FixedDocument itself, which is what
            // DocumentViewer.Document expects.
            documentViewer.Document = schein.CreateDocument(model).DocumentPaginator.Source;
            titleText.Text = String.Format("Statistik vom {0:dd.MM.yyyy}", DateTime.Now);
        }

        private void OnPrint(object sender, ExecutedRoutedEventArgs e)
        {
            PrintDialog printDialog = new PrintDialog();
            printDialog.PageRangeSelection = PageRangeSelection.UserPages;
            printDialog.UserPageRangeEnabled = true;
            printDialog.PageRange = new PageRange(1, documentViewer.Document.DocumentPaginator.PageCount);
            // ShowDialog returns a nullable bool, and Value is true only when the user confirms.
            if(printDialog.ShowDialog().Value)
            {
                DocumentPaginator paginator = documentViewer.Document.DocumentPaginator;
                // The paginator is wrapped only when the user picked a page range. Otherwise the
                // original paginator prints every page.
                if (printDialog.PageRangeSelection == PageRangeSelection.UserPages)
                {
                    // The wrapper receives the document's paginator together with the range the
                    // user entered.
                    paginator = new PageRangeDocumentPaginator(documentViewer.Document.DocumentPaginator, printDialog.PageRange);
                }
                printDialog.PrintDocument(paginator, "Statistik");
            }
        }
    }
}
