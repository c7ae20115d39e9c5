using System;
using System.Collections.Generic;

namespace PelroRo.ModelsVerwaltung
{

    /// <summary>
    /// Die Daten der Auftraggeber.
    /// </summary>
    public class Customer
    {
        /// <summary>
        /// Der Firmenname.
        /// </summary>
        public string Company { get; set; } = null!;

        /// <summary>
        /// Die Datenverarbeiterkennzahl.
        /// </summary>
        public int Dgv { get; set; }

        /// <summary>
        /// Codierungs-Nummer.
        /// </summary>
        public string Edv { get; set; }

        /// <summary>
        /// Die Eiqentümerkennung. Leser oder Verwalter.
        /// </summary>
        public string? Leser { get; set; } = null!;

        /// <summary>
        /// Die Strassenangabe.
        /// </summary>
        public string? Street { get; set; }

        /// <summary>
        /// Die Postleitzahl.
        /// </summary>
        public string Plz { get; set; }

        /// <summary>
        /// Die Stadt.
        /// </summary>
        public string? City { get; set; }

        /// <summary>
        /// Die Telefonnummer.
        /// </summary>
        public string Phone { get; set; }

        /// <summary>
        /// Die Faxnummer.
        /// </summary>
        public string? Fax { get; set; }

        /// <summary>
        /// Die E-Mail-Adresse.
        /// </summary>
        public string? Email { get; set; }

        /// <summary>
        /// Die Webseite.
        /// </summary>
        public string? Homepage { get; set; }

        /// <summary>
        /// Nummer der Tournummer des Auftraggebers.
        /// </summary>
        public int? TourNr { get; set; }

        /// <summary>
        /// Das letztmalige Besuchsdatum.
        /// </summary>
        public DateTime? LastVisit { get; set; }

        /// <summary>
        /// Die eingesetzte Kundensoftware.
        /// </summary>
        public string? Software { get; set; }

        /// <summary>
        /// Die eingesetzte Unterbau-Software.
        /// </summary>
        public string? Framework { get; set; }

        /// <summary>
        /// Angabe des Datenausgabemediums.
        /// </summary>
        public string? Medium { get; set; }

        /// <summary>
        /// Kurze Bemerkung des Auftragsgebers.
        /// </summary>
        public string? Bemerkung { get; set; }

        /// <summary>
        /// Die Auftragsnummer des Auftraggebers.
        /// </summary>
        public int OrderId { get; set; }

        /// <summary>
        /// Gibt an, ob der Auftraggeber aktiv ist.
        /// </summary>
        public bool? Active { get; set; }

        /// <summary>
        /// Gibt an, ob der Auftraggeber miet-aktiv ist.
        /// </summary>
        public bool MustRent { get; set; }

        /// <summary>
        /// Der Wert der Mietkosten.
        /// </summary>
        public decimal RentValue { get; set; }

        /// <summary>
        /// Das Datum der letzten Änderung des Auftraggebers.
        /// </summary>
        public DateTime ModifiedDate { get; set; }

        /// <summary>
        /// Gibt an, ob der Auftraggeber Standard-aktiv ist.
        /// </summary>
        public bool? Standard { get; set; }

        /// <summary>
        /// Hält die zuletzt aktive Vertragsbeziehung fest.
        /// </summary>
        public string? LastContactId { get; set; }

        /// <summary>
        /// Gibt den Mehwertsteuer-Wert an.
        /// </summary>
        public bool? MwSt { get; set; }

        /// <summary>
        /// Das Namensattribut für die Firmendarstellung (Firma 2)
        /// </summary>
        public string? Company1 { get; set; }

        /// <summary>
        /// Referenzieert die durch den Auftraggeber genutzten Bankverbindungen.
        /// </summary>
        public virtual ICollection<BankConnection> BankConnections { get; set; } = new HashSet<BankConnection>();

        /// <summary>
        /// Referenziert die Adressen, die einem Auftraggeber gehört.
        /// </summary>
        public virtual Address? Address { get; set; } = null!;

        /// <summary>
        /// Referenziert die Kontaktaufnahmen und Verträge mit dem Auftraggeber.
        /// </summary>
        public virtual ICollection<Contact> Contacts { get; set; } = new HashSet<Contact>();

        /// <summary>
        /// Referenziert die Mandanten des Auftraggebers.
        /// </summary>
        public virtual ICollection<Mandant> Mandants { get; set; } = new HashSet<Mandant>();
    }

}
