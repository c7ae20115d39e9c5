using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace ClearingViews.Classes;

/// <summary>
/// Hands on the pages of another paginator from PageFrom to PageTo (1-based, both included), so a
/// print dialog's page range prints only those pages.
/// </summary>
public class PageRangeDocumentPaginator : DocumentPaginator
{
    private readonly DocumentPaginator _paginator;
    private readonly int _startIndex;
    private readonly int _endIndex;

    public PageRangeDocumentPaginator(DocumentPaginator paginator, PageRange pageRange)
    {
        _paginator = paginator;
        _startIndex = Math.Max(pageRange.PageFrom, 1) - 1;
        _endIndex = Math.Min(pageRange.PageTo, paginator.PageCount) - 1;
    }

    public override DocumentPage GetPage(int pageNumber)
    {
        return _paginator.GetPage(pageNumber + _startIndex);
    }

    public override bool IsPageCountValid => true;

    public override int PageCount => _startIndex > _endIndex ? 0 : _endIndex - _startIndex + 1;

    public override Size PageSize
    {
        get => _paginator.PageSize;
        set => _paginator.PageSize = value;
    }

    public override IDocumentPaginatorSource Source => _paginator.Source;
}
