using System;
using DataLibrary.Pelroro;
using MongoDB.Entities;

namespace DataLibrary.Verwaltung;

/// <summary>
/// Entity for a bank account with mandate data: reference, counter and a MongoDB.Entities Date.
/// IsStandard flags one account among several.
/// </summary>
public class ClearingAccount : Entity, ICreatedOn, IModifiedOn
{
    public ClearingAccount()
    {
    }
    public string Bank { get; set; }
    public Mandate Mandate { get; set; }
    public bool IsStandard { get; set; }
    public string Bic { get; set; }
    public string Iban { get; set; }
    public string MandateRef { get; set; }
    public int MandateCounter { get; set; }
    public Date MandateDate { get; set; }
    public string AccountOwner { get; set; }


    public DateTime CreatedOn { get; set; }

    public DateTime ModifiedOn { get; set; }
}
