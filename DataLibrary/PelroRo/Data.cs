/*
 * Card-usage entry in the Data collection that ignores unknown stored fields. It holds club, card
 * number, holder name, type code, linked card, clearing, access time, round counts, prices and
 * cancellation data, with creation and modification stamps.
 */
using DataLibrary.Pelroro.DataTypes;
using MongoDB.Bson;
using MongoDB.Bson.Serialization.Attributes;
using MongoDB.Entities;
using System.Text.Json.Serialization;

namespace DataLibrary.Pelroro;

[Collection("Data")]
[BsonIgnoreExtraElements]
public class Data : Entity, ICreatedOn, IModifiedOn
{
    /// <summary>
    /// Stored under the field name Dgv, not ClubId.
    /// </summary>
    [Field("Dgv")] public int ClubId { get; set; }

    public string ClubName { get; set; }

    public int CardNumber { get; set; }

    /// <summary>
    /// BsonIgnoreIfNull fields are left out of the stored document while they are null.
    /// </summary>
    [BsonIgnoreIfNull] public int? HomeClubId { get; set; }
    [BsonIgnoreIfNull] public string PostalCode { get; set; }
    [BsonIgnoreIfNull] public string Pin { get; set; }
    [BsonIgnoreIfNull] public int? CheckDigit { get; set; }
    [BsonIgnoreIfNull] public string Pz { get; set; }

    /// <summary>
    /// The default "R18" matches one of the static codes DataTypeRegistry adds in InitializeAsync.
    /// </summary>
    [BsonRepresentation(BsonType.String)]
    public string DataType { get; set; } = "R18";

    /// <summary>
    /// Resolved through the registry on every read and never stored. It is null when the code is
    /// unknown or the registry is not yet initialized.
    /// </summary>
    [BsonIgnore]
    public DataTypeDefinition DataTypeRep => DataTypeRegistry.Instance.GetByKuerzel(DataType);

    /// <summary>
    /// TypeString - für Export/Import und von einige Block-Instanzen
    /// </summary>
    public string DataTypeStr { get; set; }

    public string LastName { get; set; }
    public string FirstName { get; set; }

    public One<Card> Card { get; set; }


    [BsonIgnoreIfNull] public string Remarks { get; set; }
    [BsonIgnoreIfNull] public string RemarksPlus { get; set; }
    [BsonIgnoreIfNull] public Clearing Clearing { get; set; }

    /// <summary>
    /// Read back as local time.
    /// </summary>
    [BsonDateTimeOptions(Kind = DateTimeKind.Local)]
    public DateTime Access { get; set; }

    public int MaxRounds { get; set; }
    public decimal RestRounds { get; set; }
    [BsonIgnoreIfNull] public string History { get; set; }
    public int? Acceptance { get; set; }

    /// <summary>
    /// Defaults to 0, not null.
    /// </summary>
    public decimal? Price { get; set; } = 0;
     
    public decimal? DiscountPrice { get; set; }
    [BsonIgnoreIfNull] public int? PId { get; set; }
    [BsonDefaultValue(false)]
    [BsonIgnoreIfNull] public bool? Inactive { get; set; }
    public ObjectId? StornoId { get; set; }

    public DateTime? DateOfSale { get; set; }

    public DateTime CreatedOn { get; set; }
    public DateTime ModifiedOn { get; set; }

    public bool Storno { get; set; } = false;
    [BsonIgnore]
    public bool IsChanged { get; set; }
}
