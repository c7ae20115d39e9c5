/*
 * Entity holding a single LastUpdated timestamp as its own document.
 */
using MongoDB.Entities;

namespace DataLibrary.Pelroro;

public class LastUpdatedLog : Entity
{
    public DateTime LastUpdated { get; set; }
}
