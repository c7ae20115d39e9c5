using System;

namespace BuchungsbelegLibrary.Classes
{
    /// <summary>
    /// One line of an order; the active lines of one AuftragsNr make one booking receipt.
    /// Flat property bag with no validation or logic, so any string property may be null and
    /// numbers are not range-checked. Non-nullable fields read as zero when never set.
    /// </summary>
    public class OrderLine
    {
        public string Abrechnungsart { get; set; }
        public bool Aktiv { get; set; }
        /// <summary>
        /// Nullable, unlike AuftragsNr, so a missing customer number stays distinguishable from
        /// zero.
        /// </summary>
        public int? KundenNr { get; set; }
        public int AuftragsNr { get; set; }
        public int Position { get; set; }
        public string Name { get; set; }
        public string Vorname { get; set; }
        public int ArtikelID { get; set; }
        public string Artikeltyp { get; set; }
        public DateTime? Auftragsdatum { get; set; }
        public string Extras { get; set; }
        public string Kartentyp { get; set; }
        /// <summary>
        /// Null means no quantity was recorded, which differs from a quantity of zero.
        /// </summary>
        public int? Menge { get; set; }
        public int MengeDiverses { get; set; }
        public decimal Pfand { get; set; }
        public decimal? PreisJeKarte { get; set; }
        public decimal Rechnungswert { get; set; }
        public int? Karten1 { get; set; }
        public int? Karten2 { get; set; }
        public string Auftragsstatus { get; set; }
        public decimal Rabatt { get; set; }
        public string Sonderleistung { get; set; }
        public int BankID { get; set; }
        public string Lieferschein { get; set; }
        public int? Bestand { get; set; }
        /// <summary>
        /// Typed long, unlike the int IDs.
        /// </summary>
        public long Mandant { get; set; }
        public int DGV { get; set; }
        public string Vorgang { get; set; }
        public decimal? Kreditgebuehr { get; set; }
        public DateTime? Rechnungsdatum { get; set; }
        public string BestellNr { get; set; }
    }
}
