using System.Drawing;
using BrilaLia.Base.Interfaces;

namespace BuchungsbelegLibrary.Classes
{
    /// <summary>
    /// EAN-13 code of a card: country code (2 digits), manufacturer code (5) and product code (5),
    /// followed by the check digit. The bars are 95 modules, '1' black and '0' white: start guard
    /// 101, six left digits in the L/G codes chosen by the first digit, centre guard 01010, six
    /// right digits in the R code, end guard 101.
    /// </summary>
    public class Ean13 : IEan13
    {
        private static readonly string[] LCodes =
            ["0001101", "0011001", "0010011", "0111101", "0100011", "0110001", "0101111", "0111011", "0110111", "0001011"];

        // Which of the six left digits take the G code ('G') instead of the L code, by first digit.
        private static readonly string[] Parities =
            ["LLLLLL", "LLGLGG", "LLGGLG", "LLGGGL", "LGLLGG", "LGGLLG", "LGGGLL", "LGLGLG", "LGLGGL", "LGGLGL"];

        public string ChecksumDigit { get; set; }

        public string CountryCode { get; set; }

        public string ManufacturerCode { get; set; }

        public string ProductCode { get; set; }

        // The bar pattern of the last code created.
        private string Bars;

        /// <summary>
        /// Takes the three parts, works out the check digit and returns the bar pattern.
        /// </summary>
        public object Create(ReadOnlySpan<char> countryCode, ReadOnlySpan<char> manufacturerCode, ReadOnlySpan<char> productCode)
        {
            CountryCode = countryCode.ToString();
            ManufacturerCode = manufacturerCode.ToString();
            ProductCode = productCode.ToString();
            var digits = CountryCode + ManufacturerCode + ProductCode;

            // Weights 1 and 3 alternate from the left; the check digit tops the sum up to a
            // multiple of ten.
            var sum = 0;
            for (var i = 0; i < 12; i++)
                sum += (digits[i] - '0') * (i % 2 == 0 ? 1 : 3);
            ChecksumDigit = ((10 - sum % 10) % 10).ToString();
            digits += ChecksumDigit;

            var parity = Parities[digits[0] - '0'];
            var bars = "101";
            for (var i = 1; i <= 6; i++)
            {
                var l = LCodes[digits[i] - '0'];
                bars += parity[i - 1] == 'L' ? l : new string(Invert(l).Reverse().ToArray());
            }
            bars += "01010";
            for (var i = 7; i <= 12; i++)
                bars += Invert(LCodes[digits[i] - '0']);
            Bars = bars + "101";
            return Bars;
        }

        /// <summary>
        /// Draws the bars of the last code created, two pixels a module, with a quiet zone of ten
        /// modules either side. System.Drawing: Windows only.
        /// </summary>
        public Bitmap CreateBitmap(Thread currentDispatcherThread)
        {
            const int module = 2, quiet = 10, height = 60;
            var bmp = new Bitmap((Bars.Length + 2 * quiet) * module, height);
            using var g = Graphics.FromImage(bmp);
            g.Clear(Color.White);
            for (var i = 0; i < Bars.Length; i++)
            {
                if (Bars[i] == '1')
                    g.FillRectangle(Brushes.Black, (quiet + i) * module, 0, module, height);
            }
            return bmp;
        }

        private static string Invert(string code) => new(code.Select(c => c == '1' ? '0' : '1').ToArray());
    }
}
