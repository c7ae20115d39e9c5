/*
 * Holds one contact record for a customer; Customer.Contacts collects these, and OrderId with the
 * virtual Order navigation links each one back to its Customer.
 */
using System;

namespace PelroRo.ModelsVerwaltung
{
    public class Contact
    {
        public int Id { get; set; }
        public int OrderId { get; set; }
        public bool CurrentActive { get; set; }
        public string Reason { get; set; }
        public string Name { get; set; } = null!;
        public string Type { get; set; } = null!;
        public string ContactWith { get; set; } = null!;
        public DateTime Date { get; set; }
        public virtual Customer Order { get; set; } = null!;
    }
}
