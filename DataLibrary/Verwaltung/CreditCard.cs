namespace DataLibrary.Verwaltung
{
    /// <summary>
    /// Value struct for card data; month and year are nullable, so an incomplete expiry can be
    /// held.
    /// </summary>
    public struct CreditCard
    {
        public string CardType { get; set; }
        public string CardNumber { get; set; }
        public string ValidCode { get; set; }
        public string CardOwner { get; set; }
        public int? ValidMonth { get; set; }
        public int? ValidYear { get; set; }
    }
}
