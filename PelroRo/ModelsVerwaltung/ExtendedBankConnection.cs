namespace PelroRo.ModelsVerwaltung
{
    /// <summary>
    /// A flat bank connection record with no navigation properties. OrderId, Dgv and AddressId are
    /// plain numbers, so loading it never pulls in a Customer or Address. Mandant is an optional
    /// number here, not a reference to the Mandant class. Bank, Account and Owner start as null
    /// only to quiet the compiler and must be set before saving.
    /// </summary>
    public class ExtendedBankConnection
    {
        /// <summary>
        /// Die Datensatznummer.
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Die Auftragsnummer des Auftraggebers.
        /// </summary>
        public int OrderId { get; set; }

        /// <summary>
        /// Die Bankbezeichnung der Bankverbindung.
        /// </summary>
        public string Bank { get; set; } = null!;

        /// <summary>
        /// Die Bankleitzahl der Bankverbindung.
        /// </summary>
        public string? BankCode { get; set; }

        /// <summary>
        /// Die Kontonummer des Auftraggebers.
        /// </summary>
        public string Account { get; set; } = null!;

        /// <summary>
        /// Kontoinhaber des Auftraggebers.
        /// </summary>
        public string Owner { get; set; } = null!;

        /// <summary>
        /// Die Mandanten Notierung.
        /// </summary>
        public int? Mandant { get; set; }

        /// <summary>
        /// Zeigt an ob es eine Standard-Einstellung ist.
        /// </summary>
        public bool Standard { get; set; }

        /// <summary>
        /// Eigenschaft zur Hinterlegung der Datenverarbeiterkennzahl.
        /// </summary>
        public int Dgv { get; set; }

        /// <summary>
        /// Bezeichnung des Adressen-Primary-Keys
        /// </summary>
        public int AddressId { get; set; }
    }

}
