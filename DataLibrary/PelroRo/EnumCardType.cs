/*
 * Card kinds with explicit values, so Card is 0 and DigitalCard is 1.
 */
namespace DataLibrary.Pelroro;

public enum EnumCardType
{
	Card = 0,
	DigitalCard = 1
}
