/*
 * Builds a printable WPF FixedDocument of clearing data from the settings held in an
 * IClearingViewModel. CreateDocument first turns the selected mandant name into its id, using the
 * navigation controller's mandant list. It then fetches the rows from the data service into
 * FilterData. For every 35 rows it fills one white page, and each page holds a ClearingPrintView
 * placed at the side margin. There is always at least one page, so an empty result still yields a
 * one-page document.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Media;
using ClearingViews.Views;
using DataLibrary.Pelroro;
using BrilaLia.Base.Enumerations;
using BrilaLia.Base.Interfaces;
using BrilaLia.Base.Helpers;

namespace ClearingViews.Classes;

/// <summary>
/// FilterData is the only state kept between calls, and each CreateDocument call replaces it.
/// </summary>
public class ClearingSchein : IClearingSchein
{
    private readonly INavigationController _navigationController;
    private readonly IDataService _dataService;
    /// <summary>
    /// Paper size is in WPF device-independent units. It is used both for the paginator's page size
    /// and for the layout of each page.
    /// </summary>
    private const double PaperSizeWidth = 768;
    private const double PaperSizeHeight = 1152;
    private const double SideMargin = 18.24;
    private const double TopMargin = 0;
    /// <summary>
    /// Holds the rows of the last CreateDocument call, which is overwritten on every call. The
    /// whole list is handed to each print view.
    /// </summary>
    private List<IData> FilterData;


    public ClearingSchein(INavigationController navigationController, IDataService dataService)
    {
        _navigationController = navigationController;
        _dataService = dataService;
    }

    /// <summary>
    /// Enum ToString yields the member name, and that text is compared against the view model's
    /// selected item.
    /// </summary>
    public string GetMandantenName(MandantType mandant)
    {
        return mandant.ToString();
    }

    public FixedDocument CreateDocument(IClearingViewModel model)
    {
        int option = model.AbrechnungsType.Value;
        int auswahlMandant = 0;
        // Choosing "Alle" keeps the id at 0, and a name with no match in the mandant list also
        // leaves it at 0.
        if (model.SelectedItem.ToString() == "Alle")
            auswahlMandant = 0;
        else
        {
            //Sucht den Mandanten heraus welcher ausgewählt wurde, um später die DateTime weiter steuern zu können
            foreach (Tuple<int, MandantType> mandant in _navigationController.MandantenList
                         .Where(mandant => GetMandantenName(mandant.Item2) == model.SelectedItem.ToString()))
            {
                auswahlMandant = mandant.Item1;
                break;
            }
        }

        // The rows depend on the station's club, the resolved mandant id, the MwSt flag, the
        // clearing type value and the date range.
        FilterData = _dataService.GetData(model.CurrentStation.ClubId, auswahlMandant, model.IsMwSt, option, model.DateStart, model.DateEnd);
        FixedDocument doc = new FixedDocument();

        // Set the paper size. We use our constant here as a simplified 
        // example, but really it should either come from the dialog or our app
        doc.DocumentPaginator.PageSize = new Size(PaperSizeWidth, PaperSizeHeight);
        // This is the ceiling of rows divided by 35: 70 rows give 2 pages, while 71 give 2 plus 1
        // for the remainder, so 3.
        int pageCounter = FilterData.Count / 35;
        if (FilterData.Count % 35 > 0) pageCounter+=1;
        for (int i = 0; i < pageCounter; i++)
        {
            PageContent page = new PageContent();
            FixedPage fixedPage = CreatePage();
            // Each view gets the page index, the page size of 35 rows and the full row list.
            ClearingPrintView printView = new ClearingPrintView(model, i,35,FilterData);
            FixedPage.SetLeft(printView, SideMargin);
            FixedPage.SetTop(printView, TopMargin);
            fixedPage.Children.Add(printView);
            // Measure, Arrange and UpdateLayout at full paper size give the page its final layout
            // before it goes into the document.
            fixedPage.Measure(new Size(PaperSizeWidth, PaperSizeHeight));
            fixedPage.Arrange(new Rect(new Point(), new Size(PaperSizeWidth, PaperSizeHeight)));
            fixedPage.UpdateLayout();    
            ((IAddChild)page).AddChild(fixedPage);
            doc.Pages.Add(page);
        }
        
        // This runs only when there were no rows, so the document still gets a single page showing
        // page 0 of the empty list.
        if (doc.Pages.Count == 0)
        {
            PageContent page = new PageContent();
            FixedPage fixedPage = CreatePage();
            ClearingPrintView printView = new ClearingPrintView(model, 0,35,FilterData);
            FixedPage.SetLeft(printView, SideMargin);
            FixedPage.SetTop(printView, TopMargin);
            fixedPage.Children.Add(printView);
            fixedPage.Measure(new Size(PaperSizeWidth, PaperSizeHeight));
            fixedPage.Arrange(new Rect(new Point(), new Size(PaperSizeWidth, PaperSizeHeight)));
            fixedPage.UpdateLayout();
            ((IAddChild)page).AddChild(fixedPage);
            doc.Pages.Add(page);
        }

        return doc;
    }
    
    /// <summary>
    /// Every page gets the same white background and paper size, which matches the paginator size
    /// set in CreateDocument.
    /// </summary>
    public FixedPage CreatePage()
    {
        FixedPage page = new FixedPage();
        page.Background = Brushes.White;

        // Ensure page is set to some default size
        page.Width = PaperSizeWidth;
        page.Height = PaperSizeHeight;
        return page;
    }

}
