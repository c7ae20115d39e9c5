/*
 * View model for a single mandant, with acceptance, name and path strings and a selection command.
 */
namespace BrilaLia.Base.Interfaces;

public interface ISingleMandantViewModel : Regions.IViewModelFirst
{
    string Acceptance { get; set; }

    string Name { get; set; }

    string Path { get; set; }

    void SelectMandateExecute();
}
