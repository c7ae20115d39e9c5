/*
 * Billing types; Nicht_gesetzt comes first, so it is the default value (0).
 */
namespace DataLibrary.Verwaltung;

public enum EnumBillingType
{
	Nicht_gesetzt,
	AMEX,
	Club_mit_Rechnung,
	EC_Giro,
	MasterCard,
	PayPal,
	Rechnung,
	SEPA,
	Kreditkarte_11Stripe22,
	Ueberweisung,
	VISA
}
