/*
 * Stores a sold card in the "Card" collection, with its owner, club, rounds, validity dates and
 * its link to many Data entries. The constructor prepares that link and the per-club balance list.
 * Dates are read back from BSON as local time, and the two BsonIgnore properties live only in
 * memory.
 */
using MongoDB.Bson;
using MongoDB.Bson.Serialization.Attributes;
using MongoDB.Entities;
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace DataLibrary.Pelroro;

[Collection("Card")]
public class Card : Entity, ICreatedOn, IModifiedOn
{
    /// <summary>
    /// InitOneToMany wires Datas to this card so related entries can be added or read. ClubStates
    /// starts empty, never null.
    /// </summary>
    public Card()
    {
        this.InitOneToMany(() => Datas);
        ClubStates = new List<ClubState>();
    }
    public int CardNumber { get; set; }
    public int Acceptance { get; set; }
    public Mandate Mandate { get; set; }
    [JsonConverter(typeof(JsonStringEnumConverter))]
    [BsonSerializer(typeof(UnderlineEnumSerializer<EnumCardType>))]
    public EnumCardType CardType { get; set; } = EnumCardType.Card;
    public Date? Created { get; set; }
    public Many<Data, Card> Datas { get; set; }
    public int MaxRounds { get; set; }
    public decimal RestRounds { get; set; }
    /// <summary>
    /// Derived from CardType and not a separate field, so changing CardType changes this at once.
    /// </summary>
    public bool IsDigital => CardType == EnumCardType.DigitalCard;
    public string? ClosingReason { get; set; }
    /// <summary>
    /// This option and the same one on the dates below make deserialized values come back as local
    /// time rather than UTC.
    /// </summary>
    [BsonDateTimeOptions(Kind = DateTimeKind.Local)]
    public DateTime? ClosedDate { get; set; }
    public string Email { get; set; }
    public string LastName { get; set; }
    public string FirstName { get; set; }
    public int? ClubId { get; set; }
    public string ClubName { get; set; }
    public int? OrderId { get; set; }
    public bool IsClosed { get; set; } = false;
    public string Group { get; set; }
    public int? GroupNr { get; set; }
    public string AppPin { get; set; }
    [BsonDateTimeOptions(Kind = DateTimeKind.Local)]
    public DateTime? ValidFrom { get; set; }
    [BsonDateTimeOptions(Kind = DateTimeKind.Local)]
    public DateTime? DateOfExpiry { get; set; }
    [BsonDateTimeOptions(Kind = DateTimeKind.Local)]
    public DateTime? DateOfExtendedExpiry { get; set; }
    [BsonDateTimeOptions(Kind = DateTimeKind.Local)]
    public DateTime? DateOfSale { get; set; }
    [BsonDateTimeOptions(Kind = DateTimeKind.Local)]
    public DateTime? FirstRoundDate { get; set; }
    /// <summary>
    /// Liste der Guthaben pro Club
    /// </summary>
    public List<ClubState> ClubStates { get; set; }

    /// <summary>
    /// Ablaufdatum einer digitalen Karte für die erste Platzreife (2 Runden)
    /// </summary>
    /// <remarks>
    /// Nur für Digitale Karten gültig
    /// </remarks>
    [BsonDateTimeOptions(Kind = DateTimeKind.Local)]
    public DateTime? FirstValidTill { get; set; }
    public DateTime CreatedOn { get; set; }
    public DateTime ModifiedOn { get; set; }

    /// <summary>
    /// This and CardLabel are not written to the database, so they reset when a card is loaded
    /// again.
    /// </summary>
    [BsonIgnore]
    public bool IsChanged { get; set; }
    [BsonIgnore]
    public string CardLabel { get; set; }
    public string CustId { get; set; }
    public int? PId { get; set; }
}
