/*
 * Order states; Offen comes first, so it is the default value (0).
 */
namespace DataLibrary.Verwaltung;

public enum EnumOrderState
{
	Offen,
	Offen_zum_Versand,
	Geschlossen,
	Gutschrift,
	Special,
	Versendet,
	Rueckgabe,
	Rueckgabe_Geschlossen
}
