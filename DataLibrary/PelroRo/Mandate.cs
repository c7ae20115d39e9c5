/*
 * Mandate with an acceptance number, name, picture URL and app id; GolfCustomer holds an array of
 * them.
 */
using MongoDB.Entities;

namespace DataLibrary.Pelroro;

public class Mandate : Entity
{
    public int Acceptance { get; set; }
    public string MandateName { get; set; }
    public string UrlPicture { get; set; }
    public string AppId { get; set; }
}
