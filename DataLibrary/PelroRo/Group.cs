/*
 * Numbered, named group of cards with an acceptance number and creation and modification stamps;
 * Cards starts empty instead of null.
 */
using MongoDB.Entities;

namespace DataLibrary.Pelroro
{
    public class Group : Entity, ICreatedOn, IModifiedOn
    {
        public int GroupNr { get; set; }
        public string GroupName { get; set; } = null;
        public List<Card> Cards { get; set; } = [];
        public int? Acceptance { get; set; }

        public DateTime CreatedOn { get; set; }
        public DateTime ModifiedOn { get; set; }
    }
}
