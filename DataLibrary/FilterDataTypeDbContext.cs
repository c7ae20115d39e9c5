/*
 * Database context whose queries on Pelroro.Data return only documents that are not marked
 * inactive and whose DataType is "R9", "R18" or "V".
 */
using MongoDB.Entities;
using System;
using System.Linq;

namespace DataLibrary
{
    public class FilterDataTypeDbContext : DBContext
    {
        private readonly string[] _dataTypes;

        public FilterDataTypeDbContext()
        {
            _dataTypes = ["R9", "R18", "V"];
            // Inactive values of null or false pass the filter; only true excludes a document.
            SetGlobalFilter<Pelroro.Data>(b => b.Inactive != true && _dataTypes.Contains(b.DataType));
        }
    }
}
