/*
 * A customer record in the "VCustomer" collection, extending Customer with clearing accounts,
 * rent, app and publishing data. Extra stored fields are ignored on load.
 */
using DataLibrary.Pelroro;
using MongoDB.Bson.Serialization.Attributes;
using MongoDB.Entities;
using System;
using System.Collections.Generic;

namespace DataLibrary.Verwaltung;
[Collection("VCustomer")]
[BsonIgnoreExtraElements]
public class VCustomer : Customer
{
    /// <summary>
    /// The base constructor runs first. App is created only if it was left null, so a value set
    /// there stays.
    /// </summary>
    public VCustomer() : base()
    {
        ClearingAccounts = new List<ClearingAccount>();
        if (App is null)
            App = new();
    }

    /// <summary>
    /// A DgvNr of 0 gives an empty string, and 4711 gives "4711". This value is not stored.
    /// </summary>
    [BsonIgnore]
    public string DgvStr => DgvNr == 0 ?string.Empty:DgvNr.ToString() ?? "";


    public List<ClearingAccount> ClearingAccounts { get; set; }
    public string? Edv { get; set; }
    public string? Software { get; set; }
    public string? Framework { get; set; }
    public string? Medium { get; set; }
    public bool Clearing { get; set; } = true;
    public DateTime? LastVisit { get; set; }
    public decimal? Rent { get; set; }
    public Mandate[] Mandates { get; set; } = null;
    public bool? Active { get; set; } = false;
    public bool? MustRent { get; set; } = false;
    public int? Tour { get; set; }
    public string[]? Pictures { get; set; } = null;
    public string[]? Links { get; set; } = null;
    public string? ContactName { get; set; }
    public string? AppDescription { get; set; } = null;
    public bool Published { get; set; }
    public string? ShortName { get; set; }
    public bool? AllowedNinerRounds { get; set; }= true;
    public string? Reader { get; set; } = null;

    /// <summary>
    /// Trim removes only the outer spaces. With Company2 empty, "Acme", "Max" and "Muster" give
    /// "Acme  Max Muster", with two spaces inside.
    /// </summary>
    public override string ToString() => $"{Company1} {Company2} {FirstName} {LastName}".Trim();

    public AppEntry App { get; set; }
    public bool NoMwSt { get; set; }
}
