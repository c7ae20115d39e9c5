/*
 * Bank account record with mandate details; Mandate and MandateDate are typed object, so their
 * runtime type depends on whatever fills them.
 */
namespace PelroRo.Models;

public class ClearingAccount
{
    public string _id { get; set; }
    public string Bank { get; set; }
    public object Mandate { get; set; }
    public bool IsStandard { get; set; }
    public string Bic { get; set; }
    public string Iban { get; set; }
    public string MandateRef { get; set; }
    public string MandateCounter { get; set; }
    public object MandateDate { get; set; }
    public string AccountOwner { get; set; }
}
