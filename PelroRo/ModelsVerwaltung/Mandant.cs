namespace PelroRo.ModelsVerwaltung
{
    /// <summary>
    /// Die Mandanten des Auftraggebers.
    /// </summary>
    public class Mandant
    {
        /// <summary>
        /// Die Datensatznummer.
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Der Name des Mandanten.
        /// </summary>
        public string Name { get; set; } = null!;

        /// <summary>
        /// Die Auftraggeber Id. Bezeichnung des Foreignkeys.
        /// </summary>
        public int OrderId { get; set; }

        /// <summary>
        /// Zugriff aufs Mandantenzimmer.
        /// </summary>
        public int Acceptance { get; set; } = 0;

        /// <summary>
        /// Datenverarbeiterkennzahl.
        /// </summary>
        public int Dgv { get; set; }

        /// <summary>
        /// Referenziert die Auftraggeber zum Mandanten.
        /// </summary>
        public virtual Customer Order { get; set; } = null!;
    }

}
