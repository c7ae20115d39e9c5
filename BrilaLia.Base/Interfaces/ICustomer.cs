/*
 * Defines a customer record: names, postal address, contact details, club links, billing and
 * certificate fields, all read-write. Acceptance here is a non-nullable int, unlike the nullable
 * int on ICard and IData.
 */
using System;

namespace BrilaLia.Base.Interfaces
{
    public interface ICustomer
    {
        int Acceptance { get; set; }

        string CustId { get; set; }

        string MemberId { get; set; }

        string LastName { get; set; }

        string FirstName { get; set; }

        string Street { get; set; }

        string HouseNumber { get; set; }

        int? PostCode { get; set; }

        string City { get; set; }

        string Remarks { get; set; }

        DateTime? DateAdded { get; set; }

        int ClubId { get; set; }

        string Country { get; set; }

        int CustomerClubId { get; set; }

        /// <summary>
        /// CustomerClubId and CustomerClubLabel sit next to ClubId and Club, and the interface does
        /// not tie them together.
        /// </summary>
        string CustomerClubLabel { get; set; }

        /// <summary>
        /// Remark and Remarks are two separate properties.
        /// </summary>
        string Remark { get; set; }

        int Price { get; set; }

        string Club { get; set; }

        int BillId { get; set; }

        DateTime? Created { get; set; }

        string Company { get; set; }

        string Department { get; set; }

        string Telefon { get; set; }

        string Email { get; set; }

        string Mobile { get; set; }

        int Id { get; set; }

        int? DgvPart1 { get; set; }

        string DgvPart2 { get; set; }

        string CertificateIn { get; set; }

        DateTime? CertificateOn { get; set; }
    }
}
