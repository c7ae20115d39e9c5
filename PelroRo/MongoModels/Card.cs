/*
 * MongoDB.Entities card document with rounds, closing state, owner details and a one-to-many link
 * to its Data entries. Four Date properties are marked obsolete in favour of DateTime properties;
 * both sets are still public properties and are stored, so readers must know which one a document
 * fills.
 */
using MongoDB.Bson.Serialization.Attributes;
using MongoDB.Entities;
using System;
using System.Text.Json.Serialization;

namespace PelroRo.MongoModels;

public class Card : Entity
{
    public Card()
    {
        // InitOneToMany prepares Datas for adding and querying child Data entries; without it the
        // relation is left unset and any use of Datas fails.
        this.InitOneToMany(() => Datas);
    }

    public int CardNumber { get; set; }

    public int Acceptance { get; set; }

    public Mandate? Mandate { get; set; }

    public Date Created { get; set; }

    /// <summary>Obsolete. Use ValidFrom instead.</summary>
    [Obsolete("new: ValidFrom")]
    public Date ValidDate { get; set; }

    /// <summary>Obsolete. Use DateOfExpiry instead.</summary>
    [Obsolete("new: DateOfExpiry")]
    public Date ValidTill { get; set; }

    /// <summary>Obsolete. Use DateOfExtendedExpiry instead.</summary>
    [Obsolete("new: DateOfExtendedExpiry")]
    public Date ForcedValidTill { get; set; }

    /// <summary>Obsolete. Use DateOfSale instead.</summary>
    [Obsolete("new: DateOfSale")]
    public Date SoldDate { get; set; }

    public Many<Data, Card> Datas { get; set; }

    public int MaxRounds { get; set; }

    public decimal RestRounds { get; set; }

    public bool IsDigital { get; set; }

    public bool IsClosed { get; set; }

    public string? ClosingReason { get; set; }

    public Date? ClosedDate { get; set; }

    public string? Email { get; set; }

    public string? LastName { get; set; }

    public string? FirstName { get; set; }

    public int? ClubId { get; set; }

    public string? ClubName { get; set; }

    public int? OrderId { get; set; }

    public string? Group { get; set; }

    public int? GroupNr { get; set; }

    public string? AppPin { get; set; }

    /// <summary>
    /// JSON writes CardType as its name; BSON goes through UnderlineEnumSerializer, which stores
    /// the name with underscores as spaces and letter pairs as umlauts; new cards default to Card.
    /// </summary>
    [JsonConverter(typeof(JsonStringEnumConverter))]
    [BsonSerializer(typeof(UnderlineEnumSerializer<EnumCardType>))]
    public EnumCardType CardType { get; set; } = EnumCardType.Card;

    public DateTime ValidFrom { get; set; }

    public DateTime DateOfExpiry { get; set; }

    public DateTime? DateOfExtendedExpiry { get; set; }


    public DateTime? DateOfSale { get; set; }

    public DateTime? NewClosedDate { get; set; }
}
