/*
 * Builds one printed page of the clearing report. The constructor fills the header texts, adds a
 * row control for each data entry on this page, and, on the last page only, fills a footer with
 * totals for the whole filtered list and the amount to or from clearing. Prices arrive in cents
 * and are shown in currency units with the current culture's separators. The clearing step parses
 * those formatted footer texts back into numbers, so the footer totals must be filled before the
 * discount and direction are worked out.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using BrilaLia.Base.Interfaces;
using DataLibrary.Pelroro;

namespace ClearingViews.Views
{
    public partial class ClearingPrintView : UserControl
    {
        public ClearingPrintView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// page is zero-based, and numberPerPage must be above zero because it is used as an
        /// integer divisor. filterData is the full filtered list and not just this page's slice,
        /// because the footer totals are computed over all of it.
        /// </summary>
        public ClearingPrintView(IClearingViewModel model, int page, int numberPerPage, List<IData> filterData)
        {
            InitializeComponent();
            // A null list is treated as empty, which still gives one page with a header, no rows
            // and the footer.
            if (filterData == null)
            {
                filterData = new List<IData>();
            }

            // Page count rounds up, with at least one page: 25 entries at 10 per page give 2, plus
            // 1 for the remainder, making 3. 0 entries give 0, which is raised to 1.
            int pages = filterData.Count / numberPerPage;
            if (filterData.Count % numberPerPage > 0 || pages == 0)
                pages++;
            tbDate.Text = $"{DateTime.Now:dd.MM.yyyy}";
            // The page index is zero-based, so it is shown as page + 1.
            tbPage.Text = $"Seite {(page + 1)} von {pages}";
            tbHeader1.Text = $"Abrechnung {model.CurrentStation.ClubLabel}";
            tbHeader2.Text = model.SelectedItem.ToString();
            // The filter kind is matched by its name; any name other than "Alle" or "Abgerechnet"
            // gets the not-billed label.
            string type = model.AbrechnungsType.ToString();
            if (type == "Alle")
                type = "Alle Daten";
            else if (type == "Abgerechnet")
                type = "Alle abgerecneten Daten";
            else
                type = "Alle nicht abgerecneten Daten";
            tbCriterium.Text = $"{model.DateStart:dd.MM.yyyy} - {model.DateEnd:dd.MM.yyyy}  {type}";
            // Running numbers continue across pages: page index 1 at 10 per page starts at 11.
            int counter = page * numberPerPage + 1;
            ClearingRow clearingRow;
            // Skip and Take select this page's slice, so the last page can hold fewer rows than
            // numberPerPage.
            foreach (IData data in filterData.Skip(page * numberPerPage).Take(numberPerPage))
            {
                // The card number is zero-padded to 8 digits, the billed flag is "J" only when
                // BillId is positive, and a Price of 1250 cents shows as 12.50 with the current
                // culture's separators.
                clearingRow = new ClearingRow
                {
                    tbKarte = { Text = data.CardNumber.ToString().PadLeft(8, '0') },
                    tbDataType = { Text = data.DataType.ToString() },
                    tbLastName = { Text = data.LastName },
                    tbFirstName = { Text = data.FirstName },
                    tbDate = { Text = $"{data.AccessDate:dd.MM.yyyy HH:mm:ss}" },
                    tbAbgerechnet = { Text = data.BillId > 0 ? "J" : "N" },
                    tbPreis = { Text = $"{data.Price / 100m:#,##0.00}" },
                    tbID = { Text = counter.ToString() }
                };
                stData.Children.Add(clearingRow);
                counter++;
            }
            // The footer appears only on the last page, and its totals cover the whole filterData
            // list rather than just this page.
            if (page + 1 == pages)
            {
                tbFooter.Visibility = Visibility.Visible;
                // Net count: 18- and 9-hole rounds ("3", "9") with Price >= 0 minus those with negative
                // Price. For example, 10 entries and 2 cancellations give 8. The price sum already
                // includes the negatives.
                tbRundenAnzahl.Text = (filterData.Count(em => (em.DataType == "3" || em.DataType == "9") && em.Price >= 0) - filterData.Count(em => (em.DataType == "3" || em.DataType == "9") && em.Price < 0)).ToString();
                // The round total sums every round, so negative cancellation prices are already
                // subtracted.
                tbRundenpreis.Text = $"{filterData.Where(em => em.DataType == "3" || em.DataType == "9").Sum(em => em.Price) / 100m:#,##0.00}";
                // Only negative rounds count as cancellations; negative sales
                // and deposits are not included.
                tbStornoAnzahl.Text = filterData.Count(em => em.Price < 0 && (em.DataType == "9" || em.DataType == "3")).ToString();
                // This sum is negative or zero, since only negative prices are included.
                tbStornopreis.Text = $"{filterData.Where(em => em.Price < 0 && (em.DataType == "9" || em.DataType == "3")).Sum(em => em.Price) / 100m:#,##0.00}";
                // Sales are netted like rounds: positive sales minus negative sales.
                tbVerkauftAnzahl.Text = (filterData.Count(em => em.DataType == "V" && em.Price >= 0) - filterData.Count(em => em.DataType == "V" && em.Price < 0)).ToString();
                tbVerkaufspreis.Text = $"{filterData.Where(em => em.DataType == "V").Sum(em => em.Price) / 100m:#,##0.00}";
                // GetData returns rounds ("3", "9") and sales ("V") only, so there are no deposits.
                tbPfandAnzahl.Text = "0";
                // Zero is formatted the same way as the other amounts so that it can be parsed
                // back below.
                tbPfandpreis.Text = $"{0m:#,##0.00}";
                // rabatt is an amount per net sale in the formulas for "26122001" and "23701002"; the
                // percentage branches compute their deductions directly. "von Clearing" is always the
                // negative of "an Clearing".
                float rabatt = 0;
                // Each acceptance code sets the displayed discount text and rabatt. float.Parse
                // reads "50,00" with the current culture, so the result depends on the decimal
                // separator. Unknown codes leave rabatt at 0 and show "n.a.".
                switch (model.CurrentStation.Acceptance)
                {
                    case "23701001":
                        tbRabatt.Text = "50,00 %";
                        rabatt = float.Parse(tbRabatt.Text.TrimEnd(['%', ' '])) / 100f;
                        break;
                    case "23701004":
                        tbRabatt.Text = "50,00 %";
                        rabatt = float.Parse(tbRabatt.Text.TrimEnd(['%', ' '])) / 100f;
                        break;
                    case "26122001":
                        tbRabatt.Text = "5,00 €";
                        rabatt = 5;
                        break;
                    case "23701002":
                        tbRabatt.Text = "10,00 €";
                        rabatt = 10;
                        break;
                    default:
                        tbRabatt.Text = "n.a.";
                        break;
                }

                float toClearing = 0;    // an Clearing
                float fromClearing = 0;    // von Clearing
                // Amounts are parsed back from the formatted display texts. They are in euros,
                // rounded to two decimals, and depend on the culture's separators. When sales plus
                // deposits exceed rounds, toClearing is computed; otherwise fromClearing is.
                if (Convert.ToSingle(tbVerkaufspreis.Text) + Convert.ToSingle(tbPfandpreis.Text) > Convert.ToSingle(tbRundenpreis.Text))
                {
                    // In this branch fromClearing stays zero, so only toClearing can be shown.
                    fromClearing = 0;
                    if (model.CurrentStation.Acceptance == "26122001")
                    {
                        if (Convert.ToSingle(tbVerkaufspreis.Text) > 0)
                        {
                            // Worked example: sales 100.00 from 4 net sales, rabatt 5, rounds
                            // 60.00, deposits 0 gives 100 - 20 - 60 + 0 = 20, shown as "an
                            // Clearing: 20,00". The per-sale deduction applies only when sales are
                            // positive.
                            toClearing = Convert.ToSingle(tbVerkaufspreis.Text) - int.Parse(tbVerkauftAnzahl.Text) * rabatt
                                      - Convert.ToSingle(tbRundenpreis.Text) + Convert.ToSingle(tbPfandpreis.Text);
                        }
                        else
                        {
                            toClearing = Convert.ToSingle(tbVerkaufspreis.Text) - Convert.ToSingle(tbRundenpreis.Text)
                                      + Convert.ToSingle(tbPfandpreis.Text);
                        }
                    }
                    else
                    {
                        // Both 50 % codes take half of sales, one as /100*50 and one as /2, which
                        // are equal up to float rounding: sales 200 and rounds 80 give 100 - 80 =
                        // 20.
                        if (model.CurrentStation.Acceptance == "23701001" || model.CurrentStation.Acceptance == "23701004")
                        {
                            // 50% Rabatt - 23701001
                            if (model.CurrentStation.Acceptance == "23701001")
                                toClearing = (Convert.ToSingle(tbVerkaufspreis.Text) / 100 * 50) - Convert.ToSingle(tbRundenpreis.Text) + Convert.ToSingle(tbPfandpreis.Text);
                            else
                            {
                                toClearing = (Convert.ToSingle(tbVerkaufspreis.Text) / 2) - Convert.ToSingle(tbRundenpreis.Text) + Convert.ToSingle(tbPfandpreis.Text);
                            }
                        }
                        else
                        {
                            if (model.CurrentStation.Acceptance == "23701002")
                            {
                                toClearing = Convert.ToSingle(tbVerkaufspreis.Text) - int.Parse(tbVerkauftAnzahl.Text) * rabatt - Convert.ToSingle(tbRundenpreis.Text) + Convert.ToSingle(tbPfandpreis.Text);
                            }
                            else
                            {
                                // Codes without a special rule use the plain difference of sales
                                // minus rounds plus deposits.
                                toClearing = Convert.ToSingle(tbVerkaufspreis.Text) - Convert.ToSingle(tbRundenpreis.Text) + Convert.ToSingle(tbPfandpreis.Text);
                            }
                        }
                    }
                }
                else
                {
                    // The formulas mirror the branch above with the signs reversed. For 26122001,
                    // rounds 100, 4 net sales at rabatt 5 and sales 50 give 100 + 20 - 50 = 70
                    // from clearing.
                    if (model.CurrentStation.Acceptance == "26122001")
                    {
                        if (Convert.ToSingle(tbVerkaufspreis.Text) > 0)
                        {
                            fromClearing = Convert.ToSingle(tbRundenpreis.Text) + int.Parse(tbVerkauftAnzahl.Text) * rabatt
                                      - Convert.ToSingle(tbVerkaufspreis.Text) - Convert.ToSingle(tbPfandpreis.Text);
                        }
                        else
                        {
                            fromClearing = Convert.ToSingle(tbRundenpreis.Text) - Convert.ToSingle(tbVerkaufspreis.Text)
                                      - Convert.ToSingle(tbPfandpreis.Text);
                        }
                    }
                    else
                    {
                        if (model.CurrentStation.Acceptance == "23701001" || model.CurrentStation.Acceptance == "23701004")
                        {
                            if (model.CurrentStation.Acceptance == "23701001")
                                fromClearing = Convert.ToSingle(tbRundenpreis.Text) - (Convert.ToSingle(tbVerkaufspreis.Text) / 100 * 50) - Convert.ToSingle(tbPfandpreis.Text);
                            else
                            {
                                fromClearing = Convert.ToSingle(tbRundenpreis.Text) - (Convert.ToSingle(tbVerkaufspreis.Text) / 2) - Convert.ToSingle(tbPfandpreis.Text);
                            }
                        }
                        else
                        {
                            if (model.CurrentStation.Acceptance == "23701002")
                            {
                                fromClearing = Convert.ToSingle(tbRundenpreis.Text) + int.Parse(tbVerkauftAnzahl.Text) * rabatt - Convert.ToSingle(tbVerkaufspreis.Text) - Convert.ToSingle(tbPfandpreis.Text);
                            }
                            else
                            {
                                fromClearing = Convert.ToSingle(tbRundenpreis.Text) - Convert.ToSingle(tbVerkaufspreis.Text) - Convert.ToSingle(tbPfandpreis.Text);
                            }
                        }
                    }
                    // In this branch toClearing is zeroed, so only fromClearing can drive the output.
                    toClearing = 0;
                }

                // When neither value is positive, the direction and amount texts are left
                // unchanged. For example, under 26122001 with sales 100 from 10 net sales and
                // rounds 60, toClearing is 100 - 50 - 60 = -10.
                if (toClearing > 0)
                {
                    tbClearingDirection.Text = "an Clearing:";
                    tbClearing.Text = $"{toClearing:#,##0.00}";
                }
                else if (fromClearing > 0)
                {
                    tbClearingDirection.Text = "von Clearing:";
                    tbClearing.Text = $"{fromClearing:#,##0.00}";
                }
            }
            // Without VAT, the VAT label and value are blanked. With VAT, they keep whatever the
            // markup sets.
            if(!model.IsMwSt)
            {
                tbMwStLabel.Text = string.Empty;
                tbMwSt.Text = string.Empty;
            }
            else
            {
            }
        }

        private void UserControlLoaded(object sender, RoutedEventArgs e)
        {

        }
    }
}
