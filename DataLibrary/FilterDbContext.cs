/*
 * Database context that hides Pelroro.Data documents whose Inactive is true; null counts as
 * active.
 */
using MongoDB.Entities;

namespace DataLibrary
{
    public class FilterDbContext : DBContext
    {
        public FilterDbContext()
        {
           SetGlobalFilter<Pelroro.Data>(b => b.Inactive != true);
        }
    }
}
