/*
 * Golf customer with mandates, company and personal names, and numbers; unknown stored fields are
 * ignored.
 */
using MongoDB.Bson.Serialization.Attributes;
using MongoDB.Entities;

namespace DataLibrary.Pelroro
{

    [Collection("GolfCustomer")]
    [BsonIgnoreExtraElements]
    public class GolfCustomer: IEntity
    {
        public Mandate[] Mandates { get; set; }
        public string Company1 { get; set; }
        public string Company2 { get; set; }
        public string LastName { get; set; }
        public string FirstName { get; set; }
        public string ShortName { get; set; }
        public int DgvNr { get; set; }
        public int CustomerId { get; set; }
        public bool? Active { get; set; } = false;
        
        /// <summary>
        /// Uses CustomerId as the ID, so customer 4711 gets the ID "4711".
        /// </summary>
        public object GenerateNewID() => $"{CustomerId}";

        public bool HasDefaultID() => string.IsNullOrEmpty(ID);

        /// <summary>
        /// Only outer spaces are trimmed, so an empty Company2 leaves a double space inside, as in
        /// "A  B C".
        /// </summary>
        public override string ToString() => $"{Company1} {Company2} {FirstName} {LastName}".Trim();

        [BsonId]
        public string ID { get; set; }
    }
}
