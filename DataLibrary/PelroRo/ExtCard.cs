/*
 * Card subtype in the Card collection that adds two validity dates.
 */
using MongoDB.Entities;

namespace DataLibrary.Pelroro;

[Collection("Card")]
public class ExtCard : Card
{
    public Date ValidTill { get; set; }
    public Date ValidDate { get; set; }
}
