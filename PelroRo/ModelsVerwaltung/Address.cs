namespace PelroRo.ModelsVerwaltung
{
    /// <summary>
    /// Die Adresse eines Auftraggebers.
    /// </summary>
    public class Address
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
        /// Die Strassenangabe.
        /// </summary>
        public string? Street { get; set; }

        /// <summary>
        /// Die Postleitzahl.
        /// </summary>
        public string? Plz { get; set; }

        /// <summary>
        /// Die Stadt.
        /// </summary>
        public string? City { get; set; }
    }
}
