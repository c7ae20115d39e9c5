/*
 * Renders one PDF booking receipt per order from a list of order lines. CreateBookingReceipt
 * counts the active lines and then calls CreateBookingReceiptClub, which walks Source, gathers all
 * active lines that share an order number, and draws a single A4 page for them. The page carries
 * the receipt number, mandant-specific logos and footer, the customer's address, a table of card
 * types and quantities, and, for every card number in each line's range, a barcode image, the card
 * number, an app code and a PIN. Customers and PINs come from IDataService, and barcodes come from
 * an IEan13 resolved through the container and written as PNG files under C:\Datenbank. With more
 * than one active line the receipts are saved without opening, and only the last one is opened at
 * the end.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using BuchungsbelegLibrary.Classes;
using Microsoft.Extensions.Configuration;
using PdfSharp;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using Prism.Ioc;
using BrilaLia.Base.Interfaces;

namespace BuchungsbelegLibrary.Selling
{
    public class SellingBookingReceipt : ISellingBookingReceipt
    {
        /// <summary>
        /// Supplies the customer record for each order and the PIN for each card line.
        /// </summary>
        private readonly IDataService _dataService;
        /// <summary>
        /// Used to resolve a new IEan13 for every barcode that is drawn.
        /// </summary>
        private readonly IContainerProvider _containerProvider;

        #region Public properties

        /// <summary>
        /// The lines to render. Only lines with Aktiv set are printed, and a null collection makes
        /// CreateBookingReceipt return without output.
        /// </summary>
        public ObservableCollection<OrderLine> Source { get; set; }

        #endregion Public properties

        #region Private fields

        /// <summary>
        /// X offset added to every drawn element. PDFsharp measures in points, 72 to the inch, so
        /// text starts about one inch from the left edge, less the -2 offset used by the layout
        /// rectangles.
        /// </summary>
        private const double LeftPageBorder = 72;
        private const string CDatenbankTemp2 = @"C:\Datenbank\Temp2";
        /// <summary>
        /// Holds the document being built for the current order; each order replaces it, and
        /// SaveAndShowPdf saves whatever it holds at the moment of the call.
        /// </summary>
        private PdfDocument _pdf;
        /// <summary>
        /// Number of active lines, set by CreateBookingReceipt. A value above 1 selects batch mode.
        /// If CreateBookingReceiptClub is called directly, the value from the previous run, or 0,
        /// stays in effect.
        /// </summary>
        private int _maxCounter;
        private IEan13 _ean13;
        /// <summary>
        /// Sequence for generated receipt numbers. It starts at 1 and is never reset, so later runs
        /// on the same instance continue the count.
        /// </summary>
        private int _lfnr = 1;

        #endregion Private fields

        #region Constructor

        /// <summary>
        /// Both services are stored for later calls; nothing is resolved or read here.
        /// </summary>
        public SellingBookingReceipt(IDataService dataService, IContainerProvider containerProvider)
        {
            _dataService = dataService;
            _containerProvider = containerProvider;
        }

        #endregion Constructor

        #region Public methods

        /// <summary>
        /// Render the buchungsbeleg.
        /// </summary>
        public void CreateBookingReceipt()
        {
            // The count is taken before the null check, so a null Source leaves it at 0.
            _maxCounter = 0;
            if (Source == null)
                return;
            foreach (var item in Source)
            {
                if (item.Aktiv)
                    _maxCounter++;
            }
            // Example: two active lines that belong to the same order give _maxCounter 2, so that
            // one receipt is saved without opening and is then opened by the final call in
            // CreateBookingReceiptClub.
            CreateBookingReceiptClub();
        }

        #endregion Public methods

        #region Private methods

        /// <summary>
        /// Draws the sender line in the given 6-point font 40 points above the top of rcFirma,
        /// shifted right by LeftPageBorder.
        /// </summary>
        private static void PrintAddressHeader(XGraphics gfx, XFont font6Underline, XRect rcFirma)
        {
            gfx.DrawString("Muster Vertrieb GmbH · 12345 Musterstadt", font6Underline, XBrushes.Black, LeftPageBorder + rcFirma.X, rcFirma.Y - 40);
        }

        /// <summary>
        /// Draws the page decorations: a header image, an eight-line centred footer, and a tall
        /// narrow image at the right edge. Each part is drawn only when its template file exists,
        /// and the footer text depends on the footer image file being present.
        /// </summary>
        private static void PrintAllSideBackground(XGraphics gfx, XRect rc, bool unterschrift)
        {
            if (File.Exists(@"S:\Templates\Heide-Golf-Card.jpg"))
            {
                var imgHeide = XImage.FromFile(@"S:\Templates\Heide-Golf-Card.jpg");
                // The header image is 157 by 28 points at y 20. On an A4 page about 595 points
                // wide, x = 72 + 297.6 - 140, which is about 229.6.
                var recHeide = new XRect(new XPoint(LeftPageBorder + rc.Width / 2 - 140, 20), new XSize(157, 28));
                gfx.DrawImage(imgHeide, recHeide);
            }

            if (File.Exists(@"S:\Templates\Heide-Golf-Card-Fuss.jpg"))
            {
                var mitteRect = (rc.Width / 2) - 10;
                var font = new XFont("Times New Roman", 9, XFontStyleEx.Regular);
                var yStart = rc.Height - 90;
                const string s1 = "Die Musterkarte ist ein Produkt der";
                gfx.DrawString(s1, font, XBrushes.Black, new XPoint(mitteRect - (gfx.MeasureString(s1, font).Width / 2), yStart)); // Zeile 1
                const string s2 = "Muster Vertrieb GmbH · Sitz der Gesellschaft: Beispielweg 1 · 12345 Musterstadt";
                // Every line is moved down by the measured height of s2. All eight lines use the
                // same font, so the spacing stays even. The first line sits 90 points above the
                // bottom edge.
                yStart = yStart + gfx.MeasureString(s2, font).Height;
                gfx.DrawString(s2, font, XBrushes.Black, new XPoint(mitteRect - (gfx.MeasureString(s2, font).Width / 2), yStart)); // Zeile 2
                const string s3 = "Verwaltung & Rechnungswesen: Beispielweg 1 · 12345 Musterstadt";
                yStart = yStart + gfx.MeasureString(s2, font).Height;
                gfx.DrawString(s3, font, XBrushes.Black, new XPoint(mitteRect - (gfx.MeasureString(s3, font).Width / 2), yStart)); // Zeile 3
                const string s4 = "Telefon 01805 000000 * Telefax 01805 000001 *";
                yStart = yStart + gfx.MeasureString(s2, font).Height;
                gfx.DrawString(s4, font, XBrushes.Black, new XPoint(mitteRect - (gfx.MeasureString(s4, font).Width / 2), yStart)); // Zeile 4
                const string s5 = "info@muster-vertrieb.example · www.muster-vertrieb.example";
                yStart = yStart + gfx.MeasureString(s2, font).Height;
                gfx.DrawString(s5, font, XBrushes.Black, new XPoint(mitteRect - (gfx.MeasureString(s5, font).Width / 2), yStart)); // Zeile 5

                const string s6 = "Beispielbank · BIC Code: XXXXDEXXXXX · IBAN: DE00 0000 0000 0000 0000 00 · USt.IDNr. DE000000000";
                yStart = yStart + gfx.MeasureString(s2, font).Height;
                gfx.DrawString(s6, font, XBrushes.Black, new XPoint(mitteRect - (gfx.MeasureString(s6, font).Width / 2), yStart)); // Zeile 6
                const string s7 = "Geschäftsführer: Max Mustermann · Amtsgericht Musterstadt, HRB 000000";
                yStart = yStart + gfx.MeasureString(s2, font).Height;
                gfx.DrawString(s7, font, XBrushes.Black, new XPoint(mitteRect - (gfx.MeasureString(s7, font).Width / 2), yStart)); // Zeile 7
                const string s8 = "* € 0,14/Min. aus dem deutschen Festnetz, max € 0,42/Min. aus dem deutschen Mobilfunknetz";
                yStart = yStart + gfx.MeasureString(s2, font).Height;
                gfx.DrawString(s8, font, XBrushes.Black, new XPoint(mitteRect - (gfx.MeasureString(s8, font).Width / 2), yStart)); // Zeile 8
            }

            if (File.Exists(@"S:\Templates\Clubhaus.jpg"))
            {
                var imgClubhaus = XImage.FromFile(@"S:\Templates\Clubhaus.jpg");
                // A strip 25 by 199 points, placed 60 points in from the right edge and ending 16
                // points above the bottom.
                var recClubHaus = new XRect(new XPoint(rc.Width - 60, rc.Height - 215), new XSize(25, 199));
                gfx.DrawImage(imgClubhaus, recClubHaus);
            }
        }

        /// <summary>
        /// Turns a 12-digit string into a barcode PNG and returns its path; pz receives the check
        /// digit. The input must have at least 12 characters, because the last slice ends at index
        /// 12 and a shorter string makes Slice throw.
        /// </summary>
        private string CreateEan(string eanCode, out string pz)
        {
            var eanString = eanCode.AsSpan();
            pz = string.Empty;

            _ean13 = _containerProvider.Resolve<IEan13>();
            // Splits the digits 2 + 5 + 5. Example: "157120000123" gives "15", "71200" and
            // "00123".
            _ean13.Create(eanString.Slice(0, 2), eanString.Slice(2, 5), eanString.Slice(7, 5));
            var currentDispatcher = Dispatcher.CurrentDispatcher;
            var thread = currentDispatcher.Thread;
            // The bitmap is created for the thread of the current dispatcher, which is the calling
            // thread.
            var bmp = _ean13.CreateBitmap(thread);
            pz = _ean13.ChecksumDigit;
            // The code with its check digit appended becomes the PNG file name.
            var t = _ean13.CountryCode + _ean13.ManufacturerCode + _ean13.ProductCode + _ean13.ChecksumDigit;

            var file = GetFirstTryFileName(t);

            // If Temp1 already holds a file with this name, Temp2 is used. If Temp2 also holds
            // one, that existing file is returned as it is and nothing is written.
            if (File.Exists(file))
            {
                file = GetSecondTryFileName(t);
            }

            var bitmapImage = new BitmapImage();

            // Temp1 is created here. Temp2 was already created by GetFirstTryFileName, so both
            // folders exist before CreateEanBitmap opens the file.
            if (!Directory.Exists(@"C:\Datenbank\Temp1"))
                Directory.CreateDirectory(@"C:\Datenbank\Temp1");

            if (!File.Exists(file))
            {
                CreateEanBitmap(file, bmp, bitmapImage);
            }

            // The bitmap is released once it has been written, or once it has been skipped because
            // the file already exists.
            bmp.Dispose();

            return file;
        }

        /// <summary>
        /// Builds the fallback path C:\Datenbank\Temp2\&lt;code&gt;.png. This method does not
        /// create the folder.
        /// </summary>
        private static string GetSecondTryFileName(string t)
        {
            var datenbankTemp = @"C:\Datenbank\Temp2\";
            return datenbankTemp + t + ".png";
        }

        /// <summary>
        /// Creates the Temp2 folder as a side effect and returns
        /// C:\Datenbank\Temp1\&lt;code&gt;.png.
        /// </summary>
        private static string GetFirstTryFileName(string t)
        {
            if (!Directory.Exists(CDatenbankTemp2))
                Directory.CreateDirectory(CDatenbankTemp2);
            var datenbankTemp = @"C:\Datenbank\Temp1\";
            return datenbankTemp + t + ".png";
        }

        /// <summary>
        /// Expects that the file does not exist yet; the caller checks this.
        /// </summary>
        private static void CreateEanBitmap(string file, Bitmap? bmp, BitmapImage bitmapImage)
        {
            using (var streamBitmap = new FileStream(file, FileMode.OpenOrCreate))
            {
                // write EAN to PNG file
                bmp.Save(streamBitmap, ImageFormat.Png);

                // Rewinds the stream after writing so that BitmapImage decodes the PNG from its
                // first byte.
                streamBitmap.Position = 0;
                bitmapImage.BeginInit();
                streamBitmap.Seek(0, SeekOrigin.Begin);
                bitmapImage.StreamSource = streamBitmap;
                // OnLoad makes EndInit read the whole stream, so the stream can be closed right
                // after EndInit, and Freeze makes the image read-only.
                bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                bitmapImage.EndInit();
                bitmapImage.Freeze();
                streamBitmap.Close();
                streamBitmap.Dispose();
            }
        }

        /// <summary>
        /// Creates for each open account a booking receipt.
        /// </summary>
        public void CreateBookingReceiptClub(bool privat = false)
        {
            var i = 0;
            var p = GetBookingReceiptPath();
            var newFile = string.Empty;
            // Both footer files must exist in the template folder. Otherwise StreamReader throws
            // before any receipt is drawn.
            using var footerLiefer = new StreamReader(GetTemplatePath() + @"\FooterLiefer.rtf");
            using var footerLieferAboPlus = new StreamReader(GetTemplatePath() + @"\FooterLieferABOplus.rtf");
            var sFooterLiefer = footerLiefer.ReadToEnd();
            var sFooterLieferPlus = footerLieferAboPlus.ReadToEnd();
            var vorname = string.Empty;
            var name = string.Empty;
            var anschrift = string.Empty;
            var plz = string.Empty;
            var ort = string.Empty;
            var land = string.Empty;
            var cs = (int)Math.Ceiling(Source.Count / 100d);

            var karten = new List<OrderLine>();
            var auftragSame = new List<OrderLine>();

            var sourceBookingReceipts = Source;
            if (sourceBookingReceipts == null)
                throw new ArgumentNullException("Konnte keine potentiellen Rechnungen finden");
            // The index is advanced inside GetListSameOrder, so the loop steps over the lines that
            // were just printed as part of one order.
            for (var counterBooking = 0; counterBooking < sourceBookingReceipts.Count; counterBooking++)
            {
                var booking = sourceBookingReceipts[counterBooking];
                if (booking.Aktiv)
                {
                    // Add all with same number to list
                    GetListSameOrder(ref auftragSame, ref counterBooking, booking, Source);
                    // KundenNr is cast to int for the lookup.
                    var cust = _dataService.GetCustomer((int)booking.KundenNr);
                    i++;
                    // The line's Vorgang is both the printed receipt number and the PDF file name.
                    // A generated number is used only when Vorgang is empty or whitespace.
                    var fileToUse = booking.Vorgang ?? string.Empty;
                    if (string.IsNullOrWhiteSpace(fileToUse))
                    {
                        fileToUse = GetNextBookingNumber();
                    }
                    // A new document is created for every order, so each order produces its own
                    // PDF file.
                    _pdf = new PdfDocument();
                    var page = _pdf.AddPage();
                    page.Size = PageSize.A4;
                    _pdf.PageLayout = PdfPageLayout.OneColumn;
                    _pdf.PageMode = PdfPageMode.UseNone;

                    var gfx = XGraphics.FromPdfPage(page);
                    var rcFirma = new XRect(gfx.PageSize);
                    float xAplus = -2;
                    var options = new XPdfFontOptions(PdfFontEncoding.Unicode, PdfFontEmbedding.Always);
                    var font4 = new XFont("Arial", 12, XFontStyleEx.Regular, options);
                    var font4B = new XFont("Arial", 12, XFontStyleEx.Bold);
                    var font6 = new XFont("Arial", 6, XFontStyleEx.Regular);

                    // The address box begins 172 points plus one 12-point line height from the
                    // top. The receipt-number box, rcAboLogo2, begins at 342 points. Both are
                    // shifted by xAplus, so text lands at 72 - 2 = 70 points from the left edge.
                    var rcAboLogo = new XRect(new XPoint(rcFirma.X + xAplus, rcFirma.Y + 172f + (1 * gfx.MeasureString("Strasse", font4).Height)), new XSize(rcFirma.Width, 150));
                    var rcAboLogo2 = new XRect(new XPoint(rcFirma.X + xAplus, rcFirma.Y + 342f), new XSize(240f, 130f));

                    // The extra card image, 170 by 107 points at 380, 25, is drawn when any line
                    // of the order has the single Mandant value checked here, or a Kartentyp that
                    // contains BERLIN in any letter case.
                    var golfCardBerlin = auftragSame.Any(em => em.Mandant == 14669000 || em.Kartentyp.ToUpper().Contains("BERLIN"));

                    if (golfCardBerlin)
                    {
                        var imgGolfCardBerlin = XImage.FromFile(Path.Combine(GetTemplatePath(), "GolfCardBerlin.jpg"));
                        var rectGolfCardBerlin = new XRect(new XPoint(380, 25), new XSize(170, 107));
                        gfx.DrawImage(imgGolfCardBerlin, rectGolfCardBerlin);
                    }

                    var golfkueste = new long[] { 23701002, 23701003 };

                    // Orders whose lines include either of the two Mandant values in golfkueste
                    // get a top banner, a bottom-right image and a three-column footer. All other
                    // orders get only the sender line.
                    if (auftragSame.Any(tu => golfkueste.Contains(tu.Mandant)))
                    {
                        gfx.DrawString("SolreNex GmbH · Beispielweg 1 · D-12345 Musterstadt", font6, XBrushes.Black, LeftPageBorder + rcAboLogo.X, rcAboLogo.Y - 30);

                        var underLogo = XImage.FromFile(Path.Combine(GetTemplatePath(), "golfkueste.jpg"));
                        var rectUnderLogo = new XRect(new XPoint(0, 40), new XSize(gfx.PageSize.Width - 80, 105));
                        gfx.DrawImage(underLogo, rectUnderLogo);

                        var underKuest = XImage.FromFile(Path.Combine(GetTemplatePath(), "golfkueste1.jpg"));
                        var rect1 = new XRect(new XPoint(gfx.PageSize.Width - 200, gfx.PageSize.Height - 63), new XSize(112, 35));
                        gfx.DrawImage(underKuest, rect1);

                        float xAplusKuest = -2;
                        var rcFirmaKuest = new XRect(gfx.PageSize);
                        var optionsKuest = new XPdfFontOptions(PdfFontEncoding.Unicode, PdfFontEmbedding.Always);
                        var font7Kuest = new XFont("Arial", 7, XFontStyleEx.Regular, optionsKuest);
                        var font12BoldUnderline = new XFont("Arial", 12, XFontStyleEx.Bold | XFontStyleEx.Underline, optionsKuest);
                        var rcAboLogo2Kuest = new XRect(new XPoint(rcFirmaKuest.X + xAplusKuest, rcFirmaKuest.Y + 342f), new XSize(240f, 130f));
                        // The footer rows start 36 line heights of the 12-point bold underlined
                        // font below the point 50 points above rcAboLogo2Kuest. Each further row
                        // moves down one 7-point line height. The three columns sit at x offsets
                        // 0, 175 and 350.
                        gfx.DrawString("SolreNex GmbH · Abt. KüstenCard", font7Kuest, XBrushes.Black, LeftPageBorder + rcAboLogo2Kuest.X, rcAboLogo2Kuest.Y - 50f + (36f * (float)gfx.MeasureString("Leistungszeitraum", font12BoldUnderline).Height));
                        gfx.DrawString("Beispielweg 1 · D-12345 Musterstadt", font7Kuest, XBrushes.Black, LeftPageBorder + rcAboLogo2Kuest.X, rcAboLogo2Kuest.Y - 50f + (36f * (float)gfx.MeasureString("Leistungszeitraum", font12BoldUnderline).Height) + (1 * (float)gfx.MeasureString("BrilaLia", font7Kuest).Height));
                        gfx.DrawString("Tel. (0 00) 000 00 00-0 · Fax -10", font7Kuest, XBrushes.Black, LeftPageBorder + rcAboLogo2Kuest.X, rcAboLogo2Kuest.Y - 50f + (36f * (float)gfx.MeasureString("Leistungszeitraum", font12BoldUnderline).Height) + (2 * (float)gfx.MeasureString("BrilaLia", font7Kuest).Height));
                        gfx.DrawString("email: info@brilalia.example", font7Kuest, XBrushes.Black, LeftPageBorder + rcAboLogo2Kuest.X, rcAboLogo2Kuest.Y - 50f + (36f * (float)gfx.MeasureString("Leistungszeitraum", font12BoldUnderline).Height) + (3 * (float)gfx.MeasureString("BrilaLia", font7Kuest).Height));
                        gfx.DrawString("www.brilalia.example", font7Kuest, XBrushes.Black, LeftPageBorder + rcAboLogo2Kuest.X, rcAboLogo2Kuest.Y - 50f + (36f * (float)gfx.MeasureString("Leistungszeitraum", font12BoldUnderline).Height) + (4 * (float)gfx.MeasureString("BrilaLia", font7Kuest).Height));

                        gfx.DrawString("Geschäftsführer", font7Kuest, XBrushes.Black, LeftPageBorder + rcAboLogo2Kuest.X + 175, rcAboLogo2Kuest.Y - 50f + (36f * (float)gfx.MeasureString("Leistungszeitraum", font12BoldUnderline).Height));
                        gfx.DrawString("Max Mustermann · Erika Musterfrau", font7Kuest, XBrushes.Black, LeftPageBorder + rcAboLogo2Kuest.X + 175, rcAboLogo2Kuest.Y - 50f + (36f * (float)gfx.MeasureString("Leistungszeitraum", font12BoldUnderline).Height) + (1 * (float)gfx.MeasureString("BrilaLia", font7Kuest).Height));
                        gfx.DrawString("AG Musterstadt HRB 000 000", font7Kuest, XBrushes.Black, LeftPageBorder + rcAboLogo2Kuest.X + 175, rcAboLogo2Kuest.Y - 50f + (36f * (float)gfx.MeasureString("Leistungszeitraum", font12BoldUnderline).Height) + (2 * (float)gfx.MeasureString("BrilaLia", font7Kuest).Height));
                        gfx.DrawString("Steuernummer 00 000 00000", font7Kuest, XBrushes.Black, LeftPageBorder + rcAboLogo2Kuest.X + 175, rcAboLogo2Kuest.Y - 50f + (36f * (float)gfx.MeasureString("Leistungszeitraum", font12BoldUnderline).Height) + (3 * (float)gfx.MeasureString("BrilaLia", font7Kuest).Height));
                        gfx.DrawString("Ust-IdNr. DE 000000000", font7Kuest, XBrushes.Black, LeftPageBorder + rcAboLogo2Kuest.X + 175, rcAboLogo2Kuest.Y - 50f + (36f * (float)gfx.MeasureString("Leistungszeitraum", font12BoldUnderline).Height) + (4 * (float)gfx.MeasureString("BrilaLia", font7Kuest).Height));

                        gfx.DrawString("Beispielbank", font7Kuest, XBrushes.Black, LeftPageBorder + rcAboLogo2Kuest.X + 350, rcAboLogo2Kuest.Y - 50f + (36f * (float)gfx.MeasureString("Leistungszeitraum", font12BoldUnderline).Height));
                        gfx.DrawString("Kto.-Nr. 00 000 000", font7Kuest, XBrushes.Black, LeftPageBorder + rcAboLogo2Kuest.X + 350, rcAboLogo2Kuest.Y - 50f + (36f * (float)gfx.MeasureString("Leistungszeitraum", font12BoldUnderline).Height) + (1 * (float)gfx.MeasureString("BrilaLia", font7Kuest).Height));
                        gfx.DrawString("BLZ 000 000 00", font7Kuest, XBrushes.Black, LeftPageBorder + rcAboLogo2Kuest.X + 350, rcAboLogo2Kuest.Y - 50f + (36f * (float)gfx.MeasureString("Leistungszeitraum", font12BoldUnderline).Height) + (2 * (float)gfx.MeasureString("BrilaLia", font7Kuest).Height));
                        gfx.DrawString("BIC XXXXDEXXXXX", font7Kuest, XBrushes.Black, LeftPageBorder + rcAboLogo2Kuest.X + 350, rcAboLogo2Kuest.Y - 50f + (36f * (float)gfx.MeasureString("Leistungszeitraum", font12BoldUnderline).Height) + (3 * (float)gfx.MeasureString("BrilaLia", font7Kuest).Height));
                        gfx.DrawString("IBAN DE00 0000 0000 0000 0000 00", font7Kuest, XBrushes.Black, LeftPageBorder + rcAboLogo2Kuest.X + 350, rcAboLogo2Kuest.Y - 50f + (36f * (float)gfx.MeasureString("Leistungszeitraum", font12BoldUnderline).Height) + (4 * (float)gfx.MeasureString("BrilaLia", font7Kuest).Height));
                    }
                    else
                    {
                        gfx.DrawString("SolreNex GmbH · Beispielweg 1 · D-12345 Musterstadt", font6, XBrushes.Black, LeftPageBorder + rcAboLogo.X, rcAboLogo.Y - 30);
                    }

                    // The receipt number is drawn at the top-left of rcAboLogo2, and the table
                    // below it is placed relative to the same point.
                    gfx.DrawString("Buchungsbeleg Nr.: " + fileToUse, new XFont("Arial", 12), XBrushes.Black, LeftPageBorder + rcAboLogo2.X, rcAboLogo2.Y);

                    // Customer address
                    vorname = cust.FirstName;
                    anschrift = cust.Street;
                    plz = cust.PostCode.HasValue ? cust.PostCode.ToString() : string.Empty;
                    ort = cust.City;
                    land = string.IsNullOrWhiteSpace(cust.Country) ? string.Empty : cust.Country;
                    // Trim removes the joining space when the first name or the last name is
                    // empty.
                    name = (cust.FirstName + " " + cust.LastName).Trim();

                    gfx.DrawString(name, font4, XBrushes.Black, LeftPageBorder + rcAboLogo.X, rcAboLogo.Y - 15);
                    var streetLine = string.IsNullOrWhiteSpace(vorname) ? 3 : 2;
                    gfx.DrawString(anschrift ?? string.Empty, font4, XBrushes.Black, LeftPageBorder + rcAboLogo.X, rcAboLogo.Y - 15 + (streetLine * gfx.MeasureString("Strasse", font4).Height));
                    gfx.DrawString((plz + " " + ort).Trim(), font4, XBrushes.Black, LeftPageBorder + rcAboLogo.X, rcAboLogo.Y - 15 + (4 * gfx.MeasureString("PLZOrt", font4).Height));
                    // The country is left blank for "Deutschland", so only foreign addresses show
                    // a country line.
                    gfx.DrawString(land == "Deutschland" ? string.Empty : land, font4, XBrushes.Black, LeftPageBorder + rcAboLogo.X, rcAboLogo.Y - 15 + (5 * gfx.MeasureString("Land", font4).Height));

                    // When the order has no BestellNr, the date moves 50 points further left: 189
                    // instead of 139 points from the right edge.
                    var dateX = string.IsNullOrWhiteSpace(booking.BestellNr) ? gfx.PageSize.Width - 189 : gfx.PageSize.Width - 139;
                    gfx.DrawString($"{DateTime.Now:dd.MM.yyyy}", font4, XBrushes.Black, dateX, rcAboLogo2.Y);

                    // Table header
                    var posY = 2.85f * gfx.MeasureString("Kartentyp", font4).Height;
                    // posY starts 2.85 line heights below the receipt number, and the header is
                    // drawn there. The quantity column is right-aligned on x = 70 + 274.
                    gfx.DrawString("Kartentyp", font4B, XBrushes.Black, LeftPageBorder + rcAboLogo.X, rcAboLogo2.Y + posY);
                    gfx.DrawString("Anzahl", font4B, XBrushes.Black, LeftPageBorder + rcAboLogo.X + 274 - gfx.MeasureString("Anzahl", font4B).Width, rcAboLogo2.Y + posY);
                    // Doubling the offset places the first row 5.7 line heights below the receipt
                    // number.
                    posY = 2 * posY;

                    // Table rows
                    var fontRow = new XFont("Arial", 12);
                    // Row n is drawn at rcAboLogo2.Y + posY + n * 30. posY grows by 15 per row and
                    // by 30 per card inside DrawKarten, so each row starts below the cards of the
                    // row before it.
                    for (var n = 0; n < auftragSame.Count; n++)
                    {
                        var position = auftragSame[n];
                        gfx.DrawString(position.Kartentyp, fontRow, XBrushes.Black, LeftPageBorder + rcAboLogo.X, rcAboLogo2.Y + posY + (n * 30));
                        // MengeDiverses is shown when it is positive; otherwise Menge is shown.
                        var menge = position.MengeDiverses > 0 ? position.MengeDiverses.ToString() : position.Menge.ToString();
                        gfx.DrawString(menge, fontRow, XBrushes.Black, LeftPageBorder + rcAboLogo.X + 274 - gfx.MeasureString(menge, fontRow).Width, rcAboLogo2.Y + posY + (n * 30));
                        posY += 15;
                        // posY carries the added card lines forward to the next row.
                        posY = DrawKarten(auftragSame, n, rcAboLogo, gfx, font4B, rcAboLogo2, posY, font4, cust);
                        karten.Add(position);
                    }

                    if (File.Exists(p + "\\" + fileToUse + ".pdf"))
                    {
                        File.Delete(p + "\\" + fileToUse + ".pdf");
                    }

                    // The file lies in the BookingReceiptPath folder and is named after the
                    // receipt number.
                    newFile = p + "\\" + fileToUse + ".pdf";

                    // In batch mode the file is only saved. A single receipt is opened by
                    // SaveAndShowPdf as soon as it is saved.
                    SaveAndShowPdf(newFile, _maxCounter > 1);
                    if (cs < 1)
                    {
                        cs = 1;
                    }
                }
            }

            // A batch run opens only the last receipt written; a single receipt was opened when it
            // was saved. If no line was active, newFile stays empty, and the start failure is
            // swallowed.
            if (_maxCounter > 1) PrintFormattedDocument(newFile);
        }

        /// <summary>
        /// Example: the first number generated on a day looks like year-MMdd-0001, with the year in
        /// four digits and the month and day in two digits each.
        /// </summary>
        private string GetNextBookingNumber()
        {
            // Each call takes the next number, so receipts of one run never share a file.
            return $"{DateTime.Today.Year:0000}-{DateTime.Today.Month:00}{DateTime.Today.Day:00}-{_lfnr++:0000}";
        }

        /// <summary>
        /// Replaces the list with every active line in source that has the current line's
        /// AuftragsNr, searching the whole collection. It moves i forward by the group size minus
        /// one. Example: a group of 3 found at index 4 sets i to 6, and the loop's own increment
        /// then continues at 7.
        /// </summary>
        private void GetListSameOrder(ref List<OrderLine> listeSameAuftrag, ref int i, OrderLine currAuftrag, ObservableCollection<OrderLine>? source)
        {
            if (source == null)
                return;
            listeSameAuftrag = source.Where(currAuftragSame => currAuftragSame.Aktiv).Where(currAuftragSame => currAuftragSame.AuftragsNr == currAuftrag.AuftragsNr).ToList();
            i = i + (listeSameAuftrag.Count - 1);
        }

        /// <summary>
        /// The caller passes the address box as rcFirma and the receipt-number box as rcAboLogo, so
        /// x values come from the first and y values from the second. Each card adds 30 to posY,
        /// and the new posY is returned.
        /// </summary>
        private double DrawKarten(List<OrderLine> listeSameAuftrag, int n, XRect rcFirma, XGraphics gfx, XFont font1, XRect rcAboLogo, double posY, XFont font, ICustomer k)
        {
            // Covers the card numbers from Karten1 to Karten2, both included, with null treated as
            // 0. If Karten2 is below Karten1, no card is drawn.
            for (var i = listeSameAuftrag[n].Karten1 ?? 0; i < (listeSameAuftrag[n].Karten2 ?? 0) + 1; i++)
            {
                // Example: card 123 is padded to "00000123". Characters 1 to 3 give "000" and
                // characters 4 to 7 give "0123", so the code becomes "1571 2000 0123 ", and
                // "157120000123" goes to CreateEan.
                var eanCode = "1571 2" + i.ToString().PadLeft(8, '0').Substring(1, 3) + " " + i.ToString().PadLeft(8, '0').Substring(4, 4) + " ";
                var pz = "0";
                var file = CreateEan(eanCode.Replace(" ", ""), out pz);
                // The check digit is appended after the trailing space. The app code below removes
                // the last two characters, the space and the check digit, and shows "1571 2000
                // 0123".
                eanCode += pz;
                var logo = XImage.FromFile(file);
                // The 84 by 26 point barcode sits left of the quantity column, with its x taken as
                // 70 + 185 minus the width of the bold word "Anzahl".
                var rectAboLogo = new XRect(new XPoint(LeftPageBorder + rcFirma.X + 185 - gfx.MeasureString("Anzahl", font1).Width, rcAboLogo.Y + posY - 13 + (n * 30) + 15), new XSize(84, 26));
                gfx.DrawImage(logo, rectAboLogo);
                logo.Dispose();
                posY = posY + 15;

                gfx.DrawString($"Karten-Nr.: {i}", font, XBrushes.Black, LeftPageBorder + rcFirma.X, rcAboLogo.Y + posY + (n * 30));

                if (listeSameAuftrag[n].Artikeltyp == "Karte")
                    gfx.DrawString("App-Code: " + eanCode.Substring(0, eanCode.Length - 2), font, XBrushes.Black, LeftPageBorder + rcFirma.X + 240, rcAboLogo.Y + posY + (n * 30));

                posY = posY + 15;

                // The PIN is looked up with the line's Karten1 and Mandant, not with the current
                // card number. If the lookup is empty, the customer's CustId, left-padded with
                // zeros to four characters, is printed instead.
                var pin = _dataService.GetKundenPin(listeSameAuftrag[n].Karten1, Convert.ToInt32(listeSameAuftrag[n].Mandant));
                if (string.IsNullOrWhiteSpace(pin))
                {
                    pin = k.CustId.PadLeft(4, '0');
                }
                gfx.DrawString("Pin: " + pin, font, XBrushes.Black, LeftPageBorder + rcFirma.X + 240, rcAboLogo.Y + posY + (n * 30));
            }

            return posY;
        }

        private string GetTemplatePath()
        {
            // The "Templates" setting is read as a string. Both footer RTF files and the logos are
            // expected in that folder.
            return ReadSetting("Templates");
        }

        /// <summary>
        /// UseShellExecute lets the operating system open the file with the program registered for
        /// it. Any exception is ignored.
        /// </summary>
        private void PrintFormattedDocument(string file)
        {
            try
            {
                Process.Start(new ProcessStartInfo(file) { UseShellExecute = true });
            }
            catch
            {
            }
        }

        /// <summary>
        /// A failed delete or save shows a message box naming the file. Failures while opening the
        /// file are already ignored inside PrintFormattedDocument, so they never reach this
        /// message.
        /// </summary>
        private void SaveAndShowPdf(string fileName, bool sammel)
        {
            try
            {
                File.Delete(fileName);
                _pdf.Save(fileName);

                if (!sammel)
                {
                    PrintFormattedDocument(fileName);
                }
            }
            catch
            {
                MessageBox.Show("Konnte Dokument '" + fileName + "' nicht speichern!");
            }
        }

        /// <summary>
        /// The configured folder must already exist, because the PDF is saved into it and this code
        /// does not create it.
        /// </summary>
        private string GetBookingReceiptPath()
        {
            return ReadSetting("BookingReceiptPath");
        }

        /// <summary>
        /// The program's settings: appsettings.json in the working directory, overridden by
        /// environment variables.
        /// </summary>
        private static string ReadSetting(string key) => new ConfigurationBuilder()
            .SetBasePath(Directory.GetCurrentDirectory())
            .AddJsonFile("appsettings.json", optional: true)
            .AddEnvironmentVariables()
            .Build()[key];

        #endregion Private methods
    }
}
