/*
 * Describes an EAN-13 barcode assembled from country, manufacturer and product code spans, with a
 * checksum digit and rendering to a System.Drawing bitmap for a given thread.
 */
using System.Drawing;

namespace BrilaLia.Base.Interfaces;

public interface IEan13
{
    object Create(ReadOnlySpan<char> countryCode, ReadOnlySpan<char> manufacturerCode, ReadOnlySpan<char> productCode);

    Bitmap CreateBitmap(Thread currentDispatcherThread);

    string ChecksumDigit { get; set; }

    string CountryCode { get; set; }

    string ManufacturerCode { get; set; }

    string ProductCode { get; set; }
}
