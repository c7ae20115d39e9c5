/*
 * Article kinds; Card comes first, so it is the default value.
 */
namespace DataLibrary.Verwaltung;

public enum EnumArticleType
{
	Card,
	DigitalCard,
	GiftEnvelope,
	CardReader,
	Miscellaneous
}
