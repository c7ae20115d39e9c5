/*
 * MongoDB.Entities entity with the same members as the Mandate type in MongoModels.
 */
using MongoDB.Entities;

namespace PelroRo.Models;

public class Mandate : Entity
{
    public int Acceptance { get; set; }
    public string? MandateName { get; set; }
    public string? UrlPicture { get; set; }
    public string? AppId { get; set; }
}
