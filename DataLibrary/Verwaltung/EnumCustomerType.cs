/*
 * Customer types, each with a Description attribute giving its display text.
 */
using System.ComponentModel;

namespace DataLibrary.Verwaltung;

public enum EnumCustomerType
{
	[Description("Club")]
	Club,
	[Description("Kommission")]
	Commission,
	[Description("Privat")]
	Private,
	[Description("Club mit Rechnung")]
	Club_mit_Rechnung,
	[Description("ABOplus")]
	AboPlus
}
