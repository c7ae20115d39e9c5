namespace DataLibrary.Pelroro;

public interface IGolfer
{
	int Acceptance { get; set; }

	string LastName { get; set; }

	string FirstName { get; set; }

	string Mobile { get; set; }

	int? PostCode { get; set; }

	string Street { get; set; }

	string Telefon { get; set; }

	string City { get; set; }

	string Club { get; set; }

	int ClubId { get; set; }

	string CustId { get; set; }

	string HouseNumber { get; set; }

	string MemberId { get; set; }

	string Remark { get; set; }

	string Remarks { get; set; }

	string Company { get; set; }

	string Department { get; set; }

	/// <summary>
	/// DateAdded, PostCode and the DGV parts are nullable and may be missing.
	/// </summary>
	DateTime? DateAdded { get; set; }

	int? DgvPart1 { get; set; }

	string DgvPart2 { get; set; }

	string Country { get; set; }

	int? CustomerClubId { get; set; }

	string Email { get; set; }

	string CustomerClubLabel { get; set; }

	/// <summary>
	/// Price is an int here, while RoundPrice.Price is a decimal.
	/// </summary>
	int Price { get; set; }

	string ID { get; set; }
}
