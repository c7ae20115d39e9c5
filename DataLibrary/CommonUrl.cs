/*
 * Entity for a named URL record tagged with an optional club, acceptance value and software name;
 * DataAccess finds and seeds it.
 */
using MongoDB.Bson.Serialization.Attributes;
using MongoDB.Entities;
using System.Text.Json.Serialization;

namespace DataLibrary
{
    public class CommonUrl : Entity
    {
        public int? ClubId { get; set; }
        public int? Acceptance { get; set; }
        public string Url { get; set; }
        public string SoftwareName { get; set; } = null!;
        public string UrlName { get; set; } = null!;
    }
}
