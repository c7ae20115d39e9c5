/*
 * Data subtype in the Data collection that adds an access date.
 */
using MongoDB.Entities;

namespace DataLibrary.Pelroro;

[Collection("Data")]
public class ExtData : Data
{
    public Date AccessDate { get; set; }
}
