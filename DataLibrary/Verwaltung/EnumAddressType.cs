/*
 * Address roles; Original comes first, so it is the default value.
 */
namespace DataLibrary.Verwaltung;

public enum EnumAddressType
{
	Original,
	Bill,
	Delivery
}
