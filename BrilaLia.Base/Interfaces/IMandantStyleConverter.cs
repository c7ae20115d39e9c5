namespace BrilaLia.Base.Interfaces;

/// <summary>
/// Picks the text style of a customer field for the current mandant.
/// </summary>
public interface IMandantStyleConverter
{
}
