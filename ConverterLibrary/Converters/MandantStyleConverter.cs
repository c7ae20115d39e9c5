/*
 * Chooses a Style for a text block from the name passed in values[0]. Every name starts with the
 * application resource "WhiteTextBlock", and four names (tbClubNr, tbName, tbVorname, tbEmail)
 * switch to "TextBlockStyleDuty". Both styles are looked up in the application's resources on each
 * call, and conversion runs one way only.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using BrilaLia.Base.Interfaces;

namespace ConverterLibrary.Converters
{
    [ValueConversion(typeof(object), typeof(Style))]
    /// <summary>
    /// The styles come from the application's resources; no window is made for the lookup.
    /// </summary>
    public class MandantStyleConverter : IMandantStyleConverter, IMultiValueConverter
    {
        /// <summary>
        /// Null when the parameterless constructor is used.
        /// </summary>
        INavigationController? navigationController = null;

        public MandantStyleConverter() { }

        public MandantStyleConverter(INavigationController navigationController) 
        {
            this.navigationController = navigationController;
        }


        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Fetched first so that any name not matched below, including the listed ones with
            // empty cases, keeps this style; FindResource throws if a key is missing.
            Style tbStyle = (Style)Application.Current.FindResource("WhiteTextBlock");
            // values[0] must be non-null; names are matched case-sensitively.
            switch (values[0].ToString())
            {
                case "tbClubNr": { tbStyle = (Style)Application.Current.FindResource("TextBlockStyleDuty"); } break;
                case "tbName": { tbStyle = (Style)Application.Current.FindResource("TextBlockStyleDuty"); } break;
                case "tbVorname": { tbStyle = (Style)Application.Current.FindResource("TextBlockStyleDuty"); } break;
                case "tbStrasse": { } break;
                case "tbHaus": { } break;
                case "tbPlatzreife": { } break;
                case "tbAbgelegt": { } break;
                case "tbPlz": { } break;
                case "tbOrt": { } break;
                case "tbEmail": { tbStyle = (Style)Application.Current.FindResource("TextBlockStyleDuty"); } break;
            }

            return tbStyle;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
