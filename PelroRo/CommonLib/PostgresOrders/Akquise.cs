/*
 * Holds customer, customer order and bank-detail records as plain auto-property classes with no
 * logic of their own, where a customer and a bank record can point at each other through
 * navigation properties.
 */
namespace CommonLib.PostgresOrders;
using System;

/// <summary>
/// Customer record; every member is an unchecked auto-property, so any value, including empty
/// strings or negative numbers, is stored exactly as given.
/// </summary>
public class Kunde
{
    public int Id { get; set; }

    public string? Firma { get; set; }

    public string? Rfirma { get; set; }

    public string? Name { get; set; }

    public string? Vorname { get; set; }

    public string? Kontakt { get; set; }

    public string? Strasse { get; set; }

    public string? Rstrasse { get; set; }

    public string? Plz { get; set; }

    public string? Rplz { get; set; }

    public string? Ort { get; set; }

    public string? Rort { get; set; }

    public string? Land { get; set; }

    public string? Telefon { get; set; }

    public string? Rtelefon { get; set; }

    public string? Fax { get; set; }

    public string? Rfax { get; set; }

    public string? Email { get; set; }

    public string? Remail { get; set; }

    public string? Bemerkungen { get; set; }

    /// <summary>
    /// Dgvnr, KundenNr and the bool flags are non-nullable, so a new instance reports 0 or false
    /// for them, and an unset value cannot be told apart from a real zero or false.
    /// </summary>
    public int Dgvnr { get; set; }

    public decimal? Provision { get; set; }

    public bool Info { get; set; }

    public bool EmailSent { get; set; }

    public string? Homepage { get; set; }

    public string? Branche { get; set; }

    public int? TourNr { get; set; }

    public string? Softversion { get; set; }

    public string? Medium { get; set; }

    public string? Leser { get; set; }

    public bool UsbAdapter { get; set; }

    public bool Bezahlt { get; set; }

    public int? IsClub { get; set; }

    public int? Station { get; set; }

    public int? Acceptance { get; set; }

    public string? EdvDienstleister { get; set; }

    public int KundenNr { get; set; }

    public bool MessageSent { get; set; }

    public int? PlatzreifeIn { get; set; }

    public string? Art { get; set; }

    public string? Kundentyp { get; set; }

    public string? ArtAlias { get; set; }

    public string? MitgliedsId { get; set; }

    public DateTime? Besuchsdatum { get; set; }

    public DateTime? PlatzreifeAm { get; set; }

    public string? Mobil { get; set; }

    public string? Lname1 { get; set; }

    public string? Lname2 { get; set; }

    public string? Lstrasse { get; set; }

    public string? Lplz { get; set; }

    public string? Lort { get; set; }

    public string? Lland { get; set; }

    /// <summary>
    /// Modified is non-nullable, so an instance built without setting it holds DateTime.MinValue.
    /// </summary>
    public DateTime Modified { get; set; }

    public string? Remail2 { get; set; }

    public string? RedBemerkungen { get; set; }

    /// <summary>
    /// These three flags are nullable bool, giving three states: true, false and null for a value
    /// that was never recorded.
    /// </summary>
    public bool? PrinoLin { get; set; }

    public bool? FenroLin { get; set; }

    public bool? FenroLinFlexi { get; set; }

    /// <summary>
    /// The setter only stores the reference; assigning it does not set IdNavigation on the bank
    /// record, so callers must keep both sides in step themselves. Being virtual lets derived types
    /// override the accessors.
    /// </summary>
    public virtual StandardBank? StandardBank { get; set; }
}
/// <summary>
/// Unlike the other two classes this one holds no navigation property; the customer, article and
/// bank appear only as plain numbers.
/// </summary>
public class Kundenauftrag
{
    public int Id { get; set; }

    public int AuftragsNr { get; set; }

    /// <summary>
    /// Nullable here while Kunde.KundenNr is a plain int, so an order can carry no customer number
    /// at all.
    /// </summary>
    public int? KundenNr { get; set; }

    public DateTime? Auftragsdatum { get; set; }

    public int? Menge { get; set; }

    public int MengeDiverses { get; set; }

    public string? Kartentyp { get; set; }

    /// <summary>
    /// Money values use decimal, which keeps base-10 amounts such as 0.10 exact; PreisJeKarte,
    /// Provision, Rabatt and Pfand default to 0, while the nullable amounts default to null.
    /// </summary>
    public decimal PreisJeKarte { get; set; }

    public string? Lieferschein { get; set; }

    public DateTime? LieferscheinDatum { get; set; }

    public string? Rechnung { get; set; }

    public DateTime? RechnungsDatum { get; set; }

    public decimal? Rechnungswert { get; set; }

    public int Karten1 { get; set; }

    public int Karten2 { get; set; }

    public decimal Provision { get; set; }

    public string? DtausErstellt { get; set; }

    public string? KontaktPer { get; set; }

    public string? LieferscheinErstellt { get; set; }

    public string? RechnungErstellt { get; set; }

    public decimal Rabatt { get; set; }

    public decimal Pfand { get; set; }

    public string? Antwort { get; set; }

    public string? Ze { get; set; }

    public bool Vorkasse { get; set; }

    public bool VkCreated { get; set; }

    public int Mandant { get; set; }

    public string? Auftragsstatus { get; set; }

    public int ArtikelId { get; set; }

    public int LfdNr { get; set; }

    public int Position { get; set; }

    public int BankId { get; set; }

    public string? Extras { get; set; }

    public decimal? SummeArtikelBrutto { get; set; }

    public decimal? RabattJeKarte { get; set; }

    public string? VorgangsNr { get; set; }

    public string? Artikeltyp { get; set; }

    public string? Abrechnungsart { get; set; }

    public string? Sonderleistung { get; set; }

    public string? GutscheinCode { get; set; }

    public decimal? GutscheinWert { get; set; }

    public decimal? Kreditgebuehr { get; set; }

    public int? Runden { get; set; }

    public bool? Email { get; set; }

    public string? BestellNr { get; set; }
}
/// <summary>
/// Bank or card details; no string field here is checked for format or length.
/// </summary>
public class StandardBank
{
    public int KundenNr { get; set; }

    public string? KindOf { get; set; }

    public string? Bank { get; set; }

    public string? BankCode { get; set; }

    public string? Konto { get; set; }

    public string? Owner { get; set; }

    public string? CardNumber { get; set; }

    public string? CreditCard { get; set; }

    public string? Code { get; set; }

    /// <summary>
    /// ValidMonth and ValidYear accept any int or null; no range such as 1 to 12 is enforced.
    /// </summary>
    public int? ValidMonth { get; set; }

    public int? ValidYear { get; set; }

    public DateTime Modified { get; set; }

    public DateTime Created { get; set; }

    public int Id { get; set; }

    public string? Bic { get; set; }

    public string? Iban { get; set; }

    /// <summary>
    /// DateOnly stores a calendar date with no time of day, unlike the DateTime fields Modified and
    /// Created.
    /// </summary>
    public DateOnly? Mandatserteilung { get; set; }

    public string? Mandatsref { get; set; }

    public int? Counter { get; set; }

    /// <summary>
    /// Reference back to a customer; like Kunde.StandardBank it is a plain stored reference, so
    /// setting one side leaves the other unchanged.
    /// </summary>
    public virtual Kunde? IdNavigation { get; set; }
}
