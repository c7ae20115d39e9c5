/*
 * Persists a club id and an optional name as a MongoDB.Entities document.
 */
using MongoDB.Entities;

namespace DataLibrary.CheckinTerminals.Models;

public class TestClass : Entity
{
    public int ClubId { get; set; }
    public string? Name { get; set; }
}
