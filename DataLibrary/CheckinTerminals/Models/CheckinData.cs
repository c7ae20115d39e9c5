/*
 * Describes a check-in record stored as a MongoDB.Entities document in the "Data" collection, with
 * club and card identification, service codes, round counts, prices and optional client contact
 * details. Stored elements that have no matching property are ignored on load. Fields marked
 * ignore-if-null are left out of the document when null, so a missing element and a null value
 * read back the same. DataTypeRep is not stored: each read looks it up in the registry by the
 * DataType string.
 */
using DataLibrary.Pelroro;
using DataLibrary.Pelroro.DataTypes;
using MongoDB.Bson.Serialization.Attributes;
using MongoDB.Entities;
using System.Text.Json.Serialization;

namespace DataLibrary.CheckinTerminals.Models;

[BsonIgnoreExtraElements]
[Collection("Data")]
public class CheckinData : Entity, ICreatedOn, IModifiedOn
{
    #region mandatoric

    // identification
    [Field("Dgv")]
    public int ClubId { get; set; }
    /// <summary>
    /// Unlike most nullable fields here, ClubName has no ignore-if-null, so a null name is written
    /// as an explicit null element.
    /// </summary>
    public string? ClubName { get; set; } = null;

    // account
    public int CardNumber { get; set; }
    [BsonIgnoreIfNull]
    public int? HomeClubId { get; set; }

    // contact
    [BsonIgnoreIfNull]
    public string? PostalCode { get; set; }

    // service
    [BsonIgnoreIfNull]
    public string? Pin { get; set; }
    [BsonIgnoreIfNull]
    public int? CheckDigit { get; set; }
    [BsonIgnoreIfNull]
    public string? Pz { get; set; }

    /// <summary>
    /// A plain string key, written to JSON as it is; DataTypeRep resolves it through the registry
    /// by this value.
    /// </summary>
    [BsonRepresentation(MongoDB.Bson.BsonType.String)]
    public string DataType { get; set; }

    #endregion mandatoric

    // Runtime-only helper, not persisted
    [BsonIgnore]
    public DataTypeDefinition DataTypeRep => DataTypeRegistry.Instance.GetByKuerzel(DataType);

    [BsonIgnoreIfNull]
    public string? Remarks { get; set; }
    [BsonIgnoreIfNull]
    public string? RemarksPlus { get; set; }
    [BsonIgnoreIfNull]
    public Clearing Clearing { get; set; }
    /// <summary>
    /// The driver stores the value in UTC and converts it back to local time on read, so the saved
    /// value does not depend on the reader's time zone.
    /// </summary>
    [BsonDateTimeOptions(Kind = DateTimeKind.Local)]
    public DateTime Access { get; set; }
    public int MaxRounds { get; set; }
    /// <summary>
    /// Held as a decimal while MaxRounds is an int, so the remaining rounds can be fractional.
    /// </summary>
    public decimal RestRounds { get; set; }
    [BsonIgnoreIfNull]
    public string? History { get; set; }
    public int? Acceptance { get; set; }

    /// <summary>
    /// Price starts at 0 while DiscountPrice starts null; neither skips nulls, so a null in either
    /// is written as an explicit null.
    /// </summary>
    public decimal? Price { get; set; } = 0;
    public decimal? DiscountPrice { get; set; }

    [BsonIgnoreIfNull]
    public int? PId { get; set; }

    /// <summary>
    /// A null is not written, and a missing element loads as false, so null becomes false after a
    /// save and reload.
    /// </summary>
    [BsonDefaultValue(false)]
    [BsonIgnoreIfNull]
    public bool? Inactive { get; set; }

    // Date of ticket sale
    public DateTime? DateOfSale { get; set; }

    // attribut properti
    public DateTime CreatedOn { get; set; }
    public DateTime ModifiedOn { get; set; }
    /// <summary>
    /// Not persisted, so it is false again after every load.
    /// </summary>
    [BsonIgnore]
    public bool IsChanged { get; set; }

    /// <summary>
    /// Holds a reference to a Card entity by ID; it starts null and is written even when null.
    /// </summary>
    public One<Card> Card { get; set; } = null;

    #region optional

    // client
    [BsonIgnoreIfNull]
    public string? DgvAusweis { get; set; } = null;
    /// <summary>
    /// Unlike the rest of this block, the names are stored even when null.
    /// </summary>
    public string? LastName { get; set; } = null;
    public string? FirstName { get; set; } = null;
    [BsonIgnoreIfNull]
    public string? HouseNumber { get; set; }
    [BsonIgnoreIfNull]
    public string? Telefon { get; set; } = null;
    [BsonIgnoreIfNull]
    public string? Email { get; set; } = null;

    // account
    [BsonIgnoreIfNull]
    public string? CardType { get; set; } = null;

    #endregion optional
}
