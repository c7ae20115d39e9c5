/*
 * Part of the statistic view model that hands the current FilterData to ExcelExport's Export
 * class. The data is written in column style, with a map from IData property names to German
 * column headers.
 */
using ExcelExport;
using BrilaLia.Base.Interfaces;
using System.Collections.Generic;

namespace StatisticViews.ViewModels
{
    partial class StatisticViewModel
    {
        private void ExportExcel(string pathExcel)
        {
            Export exportExcel = new Export();
            // Keys use nameof, so they follow IData property renames. The values are the header
            // texts written into the sheet.
            Dictionary<string, string> assignment = new Dictionary<string, string>
            {
                { nameof(IData.CardNumber), "Karte" },
                { nameof(IData.DataType), "SA" },
                { nameof(IData.LastName), "Name" },
                { nameof(IData.FirstName), "Vorname" },
                { nameof(IData.ClubId), "DGV" },
                { nameof(IData.AccessDate), "Datum" },
                { nameof(IData.Price), "Preis" }
            };
            exportExcel.ExportGenericListToExcel<IData>(FilterData, ExportStyle.Column, assignment);

        }
    }
}
