/*
 * Value struct for bank details; assigning it copies all four strings.
 */
namespace DataLibrary.Verwaltung
{
    public struct BankAccount
    {
        public string Iban { get; set; }
        public string Bic { get; set; }
        public string BankName { get; set; }
        public string AccountOwner { get; set; }
    }
}
