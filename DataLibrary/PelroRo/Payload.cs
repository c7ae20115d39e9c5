/*
 * Record naming a table and an action for one Data entry; its creation time is set to local now.
 */
using MongoDB.Entities;

namespace DataLibrary.Pelroro;

[Collection("Payload")]
public class Payload : Entity
{
    public Payload()
    {
        created = DateTime.Now;
    }

    public string table { get; set; }
    public string action { get; set; }
    public DateTime created { get; set; }
    public Data data { get; set; }
}
