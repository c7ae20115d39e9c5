/*
 * A user control that renders one printed page of the statistics: a header with the page number
 * and date, and one StatisticRow per record in that page's slice of FilterData. StatisticSchein
 * creates one per page, passing the page index and records per page. The parameterless constructor
 * only loads the XAML.
 */
using StatisticViews.Helpers;
using StatisticViews.ViewModels;
using BrilaLia.Base.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace StatisticViews.Views
{
    /// <summary>
    /// Interaction logic for StatisticPrintView.xaml
    /// </summary>
    public partial class StatisticPrintView : UserControl
    {
        private CardTypeConverter _converter = null;

        public StatisticPrintView()
        {
            InitializeComponent();
        }

        public StatisticPrintView(StatisticViewModel model, int page, int numberPerPage)
        {
            InitializeComponent();
            // A null FilterData is replaced on the view model itself, so the model's FilterData
            // changes as a side effect of building a page.
            if(model.FilterData == null)
            {
                model.FilterData = new List<IData>();
            }
            // This is the same rounded-up count as in StatisticSchein. For example, 41 records at
            // 40 per page give 1 + 1 = 2, and the header reads "Seite 1 von 2".
            int pageCount = model.FilterData.Count / numberPerPage;
            if (model.FilterData.Count % numberPerPage > 0) pageCount += 1;
            tbPage.Text = $"Seite {page+1} von {pageCount}";
            tbDate.Text = $"{DateTime.Now:dd.MM.yyyy}";
            // With 40 per page, page index 1 takes records 40 to 79. The last page may hold fewer.
            var records = model.FilterData.Skip(page*numberPerPage).Take(numberPerPage);
            foreach(var data in records)
            {
                // A missing AccessDate prints as the default DateTime. Price is divided by 100 and
                // formatted with the current culture's separators, so 123456 shows as 1,234.56 or
                // 1.234,56.
                StatisticRow row = new StatisticRow
                {
                    tbKarte = { Text = GetCardNumberPrint(data)},
                    tbDataType = { Text = data.DataType },
                    tbLastName = { Text = data.LastName },
                    tbFirstName = { Text = data.FirstName },
                    tbDate = { Text = $"{data.AccessDate.GetValueOrDefault():dd.MM.yyyy HH:mm:ss}"},
                    tbClub = { Text = data.ClubId.ToString() },
                    tbPrice = { Text = $"{(data.Price / 100.00M):#,##0.00}" }
                };
                stData.Children.Add(row);
            }
        }

        private string GetCardNumberPrint(IData data)
        {
            if(_converter == null) _converter = new CardTypeConverter();
            // The card number is zero-padded to 8 digits, followed by the converter label in
            // parentheses. For example, 1234 with an unlisted code prints "00001234 ()".
            // Acceptance must be a boxed int for the converter's cast.
            return $"{data.CardNumber.ToString().PadLeft(8,'0')} ({_converter.Convert(data.Acceptance, typeof(int), null, null)})";
        }

        private void UserControlLoaded(object sender, RoutedEventArgs e)
        {

        }
    }
}
