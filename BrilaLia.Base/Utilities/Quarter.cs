/*
 * Numbers the quarters 1 to 4, so casting to int yields 1–4, not 0–3.
 */
namespace BrilaLia.Base.Utilities;

public enum Quarter
{
	First = 1,
	Second = 2,
	Third = 3,
	Fourth = 4,
}
