/*
 * Payment methods, each with a Description attribute for its display text. Each card brand is its
 * own member, and Sepa comes first, so it is the default value (0).
 */
using System.ComponentModel;

namespace DataLibrary.Verwaltung;

public enum EnumPaymentMethod
{
	[Description("SEPA Einzug")]
	Sepa,
	[Description("AMEX")]
	CreditCard_AMEX,
	[Description("MasterCard")]
	CreditCard_MasterCard,
	[Description("Maestro")]
	CreditCard_Maestro,
	[Description("VISA")]
	CreditCard_Visa,
	[Description("Andere")]
	CreditCard_Other,
	[Description("Vorkasse")]
	PaymentInAdvance,
	[Description("Rechnung")]
	Invoice,
	[Description("Online-Shop")]
	Online
}
