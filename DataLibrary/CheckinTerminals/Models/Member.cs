/*
 * Member entity with optional first and last names and a member number held as a string.
 */
using DataLibrary.CheckinTerminals.Enums;
using MongoDB.Entities;

namespace DataLibrary.CheckinTerminals.Models
{
    public class Member : Entity
    {
        public string? Name { get; set; } = null;
        public string? Lastname { get; set; } = null;

        public string? Membernr { get; set; } = null;
    }
}
