/*
 * Builds printable WPF fixed documents and pages from a clearing view model, and gives display
 * names for mandants.
 */
using System.Windows.Documents;
using BrilaLia.Base.Enumerations;

namespace BrilaLia.Base.Interfaces;

public interface IClearingSchein
{
    string GetMandantenName(MandantType mandant);
    FixedDocument CreateDocument(IClearingViewModel model);
    FixedPage CreatePage();

}
