/*
 * Plain, non-entity container for an app listing: logo, description, pictures, contact data, links
 * and offers. Address is excluded from persistence by the Ignore attribute, so stored data keeps
 * street, postal code and city in the flat fields.
 */
namespace DataLibrary.Verwaltung
{
    public class AppEntry
    {
        public AppEntry()
        {
        }

        public string LogoUrl { get; set; }
        public string AppDescription { get; set; }
        public string[] Pictures { get; set; } = null!;
        [MongoDB.Entities.Ignore]
        public Address Address { get; set; }
        public string Email { get; set; } = null!;
        public string Street { get; set; } = null!;
        public string PostalCode { get; set; } = null!;
        public string City { get; set; } = null!;
        public string Homepage { get; set; } = null!;
        public string Phone { get; set; } = null!;
        public string[] Links { get; set; } = null!;
        public Offer[] Offers { get; set; } = null!;
    }
}
