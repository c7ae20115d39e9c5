/*
 * Stored card event linked to one Card through a One<Card> reference, which keeps only the card
 * ID, while Clearing is held as a whole nested object.
 */
using MongoDB.Bson;
using MongoDB.Bson.Serialization.Attributes;
using MongoDB.Entities;
using System;
using System.Text.Json.Serialization;

namespace PelroRo.MongoModels;

public class Data : Entity
{
    public int Dgv { get; set; }

    public string? ClubName { get; set; }

    public int CardNumber { get; set; }

    public int? HomeClubId { get; set; }

    /// <summary>
    /// DataType is written as the enum name both to JSON and, via BsonRepresentation, to BSON, so
    /// renaming an enum member breaks reading stored documents.
    /// </summary>
    [JsonConverter(typeof(JsonStringEnumConverter))]
    [BsonRepresentation(BsonType.String)]
    public EnumDataType DataType { get; set; }

    public string? LastName { get; set; }

    public string? FirstName { get; set; }

    public One<Card> Card { get; set; }

    public string? Remarks { get; set; }

    public string? RemarksPlus { get; set; }

    public Clearing Clearing { get; set; }

    /// <summary>Obsolete. Use NewAccessDate instead.</summary>
    [Obsolete("new NewAccessDate")]
    public Date AccessDate { get; set; }

    public DateTime NewAccessDate { get; set; }

    public DateTime Access { get; set; }

    public int MaxRounds { get; set; }

    /// <summary>
    /// RestRounds is a decimal while MaxRounds is an int.
    /// </summary>
    public decimal RestRounds { get; set; }

    public string? History { get; set; }

    public int? Acceptance { get; set; }

    public decimal? Price { get; set; }

    public decimal? DiscountPrice { get; set; }

    public int? PId { get; set; }

    public bool? Inactive { get; set; }
}
