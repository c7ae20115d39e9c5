/*
 * Offer type that implements IEntity with an ID built from its Number; AppEntry holds an array of
 * offers.
 */
using MongoDB.Entities;

namespace DataLibrary.Verwaltung
{
    public class Offer : IEntity
    {
        private decimal _price = 0.00M;
        private int _number = 100_000;
        public Offer()
        {

        }
        public int Number { get; set; }

        public string Description { get; set; }

        public decimal Price { get; set; }
        public bool Available { get; set; }
        private string _description;
        private bool _available;
        public object GenerateNewID()
        {
            // Number 7 gives the ID "7".
            return $"{Number}";
        }
        public bool HasDefaultID()
        {
            // The library asks this before saving; it checks Number instead of ID, so only an
            // offer with Number 0 gets a generated ID.
            return Number == 0;
        }
        public string ID { get; set; }
    }
}
