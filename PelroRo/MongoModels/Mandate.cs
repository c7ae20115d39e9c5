/*
 * Stored entity with acceptance, a name, a picture URL and an app ID.
 */
using MongoDB.Entities;

namespace PelroRo.MongoModels;

public class Mandate : Entity
{
    public int Acceptance { get; set; }
    public string? MandateName { get; set; }
    public string? UrlPicture { get; set; }
    public string? AppId { get; set; }
}
