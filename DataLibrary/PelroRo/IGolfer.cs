namespace DataLibrary.Pelroro;

/// <summary>
/// The rest of IGolfer stands in Golfer.cs.
/// </summary>
public partial interface IGolfer
{
	/// <summary>
	/// Price is an int here, while RoundPrice.Price is a decimal.
	/// </summary>
	int Price { get; set; }
}
