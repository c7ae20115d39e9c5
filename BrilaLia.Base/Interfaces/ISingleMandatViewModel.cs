/*
 * Has the same members as ISingleMandantViewModel: acceptance, name and path strings plus
 * SelectMandateExecute.
 */
namespace BrilaLia.Base.Interfaces;

public interface ISingleMandatViewModel : Regions.IViewModelFirst
{
    string Acceptance { get; set; }

    string Name { get; set; }

    string Path { get; set; }

    void SelectMandateExecute();
}
