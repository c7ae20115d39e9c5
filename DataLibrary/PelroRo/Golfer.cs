/*
 * IGolfer lists a golfer's contact, address, club and membership fields, and Golfer implements it
 * as a stored entity with creation and modification stamps. Golfer also adds a Price and defaults
 * Country to Deutschland.
 */
using MongoDB.Bson.Serialization.Attributes;
using MongoDB.Entities;

namespace DataLibrary.Pelroro
{
    public partial interface IGolfer
    {
        public string Country { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime ModifiedOn { get; set; }

        /// <summary>
        /// Acceptance is a non-nullable int here, while Data and Group keep it nullable.
        /// </summary>
        public int Acceptance { get; set; }
        public string LastName { get; set; }
        public string FirstName { get; set; }
        public string Mobile { get; set; }
        public int? PostCode { get; set; }
        public string Street { get; set; }
        public string Telefon { get; set; }
        public string City { get; set; }
        public string Club { get; set; }
        public int ClubId { get; set; }
        public string CustId { get; set; }
        public string HouseNumber { get; set; }
        public string MemberId { get; set; }

        public string Remark { get; set; }
        public string Remarks { get; set; }
        public string Company { get; set; }
        public string Department { get; set; }

        [BsonDateTimeOptions(Kind = DateTimeKind.Local)]
        public DateTime? DateAdded { get; set; }

        public int? DgvPart1 { get; set; }
        public string DgvPart2 { get; set; }

        public int? CustomerClubId { get; set; }
        public string Email { get; set; }
        public string ID { get; set; }
        public string CustomerClubLabel { get; set; }
    }

    public class Golfer : Entity, ICreatedOn, IModifiedOn, IGolfer
    {
        public string Country { get; set; } = "Deutschland";

        public Golfer()
        {
            // Each new Golfer starts with a fresh GUID as CustId. Callers that construct it with
            // new must still set CustId because it is required, and their value replaces this one.
            CustId = Guid.NewGuid().ToString();
        }

        /// <summary>
        /// These come from ICreatedOn and IModifiedOn, which MongoDB.Entities fills in on save.
        /// </summary>
        public DateTime CreatedOn { get; set; }
        public DateTime ModifiedOn { get; set; }

        public int Acceptance { get; set; }
        public string LastName { get; set; }
        public string FirstName { get; set; }
        public string Mobile { get; set; }
        public int? PostCode { get; set; }
        public string Street { get; set; }
        public string Telefon { get; set; }
        public string City { get; set; }
        public string Club { get; set; }
        public int ClubId { get; set; }
        public required string CustId { get; set; }
        public string HouseNumber { get; set; }
        public string MemberId { get; set; }

        public string Remark { get; set; }
        public string Remarks { get; set; }
        public string Company { get; set; }
        public string Department { get; set; }

        [BsonDateTimeOptions(Kind = DateTimeKind.Local)]
        public DateTime? DateAdded { get; set; }

        public int? DgvPart1 { get; set; }
        public string DgvPart2 { get; set; }

        public int? CustomerClubId { get; set; }
        public string Email { get; set; }
        /// <summary>
        /// Explicit interface member that routes IGolfer.ID to the ID inherited from Entity, so
        /// both views read and write one value.
        /// </summary>
        string IGolfer.ID { get => base.ID; set => base.ID = value; }
        public string CustomerClubLabel { get; set; }
        /// <summary>
        /// Only on the class; code typed as IGolfer cannot reach it.
        /// </summary>
        public int Price { get; set; }
    }
}
