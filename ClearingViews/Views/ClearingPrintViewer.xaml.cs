/*
 * A window that previews the clearing document and prints it. The two-argument constructor stores
 * the view model and the container, and WindowLoaded then resolves an IClearingSchein to build the
 * document from that model. WindowLoaded relies on both, so the parameterless constructor leaves
 * nothing to load. OnPrint offers a dialog preset to all pages and prints either the whole
 * document or the user's chosen page range.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

using Prism.Ioc;

using ClearingViews.ViewModels;
using BrilaLia.Base.Interfaces;
using ClearingViews.Classes;

namespace ClearingViews.Views
{
    public partial class ClearingPrintViewer : Window
    {
        private readonly ClearingViewModel model;
        private readonly IContainerProvider _containerProvider;

        public ClearingPrintViewer()
        {
            InitializeComponent();
        }

        public ClearingPrintViewer(ClearingViewModel model, IContainerProvider containerProvider)
        {
            InitializeComponent();
            this.model = model;
            _containerProvider = containerProvider;
        }

        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            IClearingSchein schein = _containerProvider.Resolve<IClearingSchein>();

            // The builder's result is shown through its paginator's Source, which is the document
            // the paginator belongs to.
            documentViewer.Document = schein.CreateDocument(model).DocumentPaginator.Source;
            titleText.Text = $"Clearing vom {DateTime.Now:dd.MM.yyyy}";
        }

        private void OnPrint(object sender, ExecutedRoutedEventArgs e)
        {
            // The dialog starts with a range covering every page of the loaded document.
            PrintDialog printDialog = new()
            {
                PageRangeSelection = PageRangeSelection.UserPages,
                UserPageRangeEnabled = true,
                PageRange = new PageRange(1, documentViewer.Document.DocumentPaginator.PageCount),
            };
            if (printDialog.ShowDialog().Value)
            {
                DocumentPaginator documentPaginator = documentViewer.Document.DocumentPaginator;
                // The paginator is replaced by a page-range paginator only when the user picked
                // specific pages; otherwise the full document is printed.
                if (printDialog.PageRangeSelection == PageRangeSelection.UserPages)
                {
                    documentPaginator = new PageRangeDocumentPaginator(documentViewer.Document.DocumentPaginator, printDialog.PageRange);
                }
                printDialog.PrintDocument(documentPaginator, "Clearing");
            }
        }
    }
}
