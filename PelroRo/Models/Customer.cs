/*
 * Customer record that satisfies ICustomer and derives from Prism's BindableBase for change
 * notification. Only LastName goes through SetProperty, so a bound view is told about changes to
 * that property alone; every other member is a plain auto-property.
 */
using MongoDB.Entities;
using Prism.Mvvm;
using BrilaLia.Base.Interfaces;
using System;

namespace PelroRo.Models;

public class Customer : BindableBase, ICustomer
{
    public string CustId { get; set; } = null!;

    public int Acceptance { get; set; }

    /// <summary>
    /// Backing field for LastName; SetProperty compares the new value against it and raises
    /// PropertyChanged only when the two differ.
    /// </summary>
    private string? _lastName = null;
    public string? LastName
    {
        get { return _lastName; }
        set
        {
            SetProperty(ref _lastName, value);
            if (string.IsNullOrWhiteSpace(_lastName))
            {
            }
        }
    }

    public string? MemberId { get; set; }

    /// <summary>
    /// FirstName and Street are non-nullable but start as null via null!, so they must be set
    /// before use.
    /// </summary>
    public string FirstName { get; set; } = null!;

    public string Street { get; set; } = null!;

    public string? HouseNumber { get; set; }

    public int? PostCode { get; set; }

    public string? City { get; set; }

    public DateTime? DateAdded { get; set; }

    public int ClubId { get; set; }

    public int CustomerClubId { get; set; }

    public string? CustomerClubLabel { get; set; }

    public string? Remark { get; set; }

    public string? Remarks { get; set; }

    public string? Country { get; set; }

    public int Price { get; set; }

    public string? Company { get; set; }

    public string? Department { get; set; }

    public string? Club { get; set; }

    public int BillId { get; set; }

    public DateTime? Created { get; set; }

    public string? Telefon { get; set; }

    public string? Email { get; set; }

    public string? Mobile { get; set; }

    public int Id { get; set; }

    public int? DgvPart1 { get; set; }

    public string? DgvPart2 { get; set; }

    public string? CertificateIn { get; set; }

    public DateTime? CertificateOn { get; set; }
}
