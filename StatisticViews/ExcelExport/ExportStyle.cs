namespace ExcelExport
{
    /// <summary>
    /// How Export lays a list out on the sheet.
    /// </summary>
    public enum ExportStyle
    {
        /// <summary>
        /// One column per mapped property under its heading in row 1, then one row per item.
        /// </summary>
        Column
    }
}
