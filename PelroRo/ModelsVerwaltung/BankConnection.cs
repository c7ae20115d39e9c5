/*
 * Bank connection record with IBAN, BIC and mandate fields; MandatsDate is an optional DateOnly.
 */
using System;

namespace PelroRo.ModelsVerwaltung;

public class BankConnection
{
    public int Id { get; set; }

    public int OrderId { get; set; }

    public string Bank { get; set; }

    public string BankCode { get; set; }

    public string Account { get; set; }

    public string Owner { get; set; }

    public int? Mandant { get; set; }

    public bool Standard { get; set; }

    public int Dgv { get; set; }

    public string Bic { get; set; }

    public string Iban { get; set; }

    public string MandatsRef { get; set; }

    public DateOnly? MandatsDate { get; set; }

    public int Counter { get; set; }

    /// <summary>
    /// Order holds a Customer and starts as null via null!, so it must be loaded or assigned before
    /// use.
    /// </summary>
    public virtual Customer Order { get; set; } = null!;
}
